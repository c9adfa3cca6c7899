/*
 * Tests RegistedManager against a temporary Documents folder. Each test writes with one manager
 * and reads back with a fresh one, so only what survived the file is checked. Register adds pupils
 * the way a new registration does and saves them. ReadBack stands in for the next screen: it reads
 * the file and selects a pupil. Because each new manager replaces RegistedManager.Instance, the
 * latest one created is the one Instance reaches.
 */
using System;
using FlashAnzanKyogi;
using Xunit;

namespace FA_Test_Personal.Tests
{
    public class RegistedManagerTests
    {
        // Registers pupils as RegistedView does for a new registration, and saves them.
        private static RegistedManager Register(params string[][] pupils)
        {
            // The file is read first, so these pupils are added after any pupils already saved.
            var manager = new RegistedManager();
            manager.ReadRegistedInfos();
            manager.isSelect = false;
            foreach (var p in pupils)
            {
                // lastDay is empty because a new pupil has not taken an exam. A refused duplicate
                // fails the test right here.
                Assert.True(manager.SetRegistedInfo(p[0], p[1], p[2], p[3], p[4], p[5], ""));
            }
            manager.WriteRegistedInfos();
            return manager;
        }

        // A new manager that has read the saved file, as the next screen does, with a pupil selected.
        private static RegistedManager ReadBack(int selectInfoNo = -1)
        {
            var manager = new RegistedManager();
            manager.ReadRegistedInfos();
            // The default of -1 selects nobody, so the getters return empty strings.
            manager.SetSelectInfoNo(selectInfoNo);
            return manager;
        }

        [Fact]
        public void Register_SavesPupilsAndRefusesTheSameNameAndBirthDate()
        {
            using (new TempDocuments())
            {
                // No file exists before the first save, so reading yields an empty list.
                Assert.Empty(ReadBack().RegistedInfos);
                Register(new[] { "山田", "太郎", "2012", "4", "15", "10級" },
                         new[] { "佐藤", "花子", "2013", "11", "1", "" });

                var manager = ReadBack();
                // A screen may read twice; the list still holds each pupil once.
                manager.ReadRegistedInfos();
                Assert.Equal(2, manager.RegistedInfos.Count);
                var taro = manager.RegistedInfos.Find(x => x.name == "山田 太郎");
                var hanako = manager.RegistedInfos.Find(x => x.name == "佐藤 花子");
                // On an empty file the two pupils get IDs 1 and 2.
                Assert.NotEqual(taro.userID, hanako.userID);
                Assert.Equal("2012年4月15日生", taro.birthday);
                Assert.Equal("10級", taro.level);
                Assert.Equal("", hanako.level);

                // The same name and birth date are refused, but day 16 is accepted as a different
                // birth date. Nothing here is saved.
                Assert.False(manager.SetRegistedInfo("山田", "太郎", "2012", "4", "15", "", ""));
                Assert.True(manager.SetRegistedInfo("山田", "太郎", "2012", "4", "16", "", ""));
            }
        }

        [Fact]
        public void Edit_ChangesTheSelectedPupilOnly()
        {
            using (new TempDocuments())
            {
                Register(new[] { "山田", "太郎", "2012", "4", "15", "10級" },
                         new[] { "佐藤", "花子", "2013", "11", "1", "" });
                var manager = ReadBack();
                int taro = manager.RegistedInfos.Find(x => x.name == "山田 太郎").userID;

                manager.SetSelectInfoNo(taro);
                manager.isSelect = true;
                // Giving the selected pupil another pupil's name and birth date is refused,
                // because a different ID already matches.
                Assert.False(manager.SetRegistedInfo("佐藤", "花子", "2013", "11", "1", "", manager.GetLastDay()));
                // Unchanged fields come from the getters, because the edit replaces the whole
                // record.
                Assert.True(manager.SetRegistedInfo("山田", "次郎", manager.GetYear(), manager.GetMonth(), manager.GetDay(), "9級", manager.GetLastDay()));
                manager.WriteRegistedInfos();

                manager = ReadBack(taro);
                // The count is still two, so the edit replaced the record rather than adding one.
                Assert.Equal(2, manager.RegistedInfos.Count);
                Assert.Equal("山田 次郎", manager.GetName());
                Assert.Equal("2012年4月15日生", manager.GetBirthday());
                Assert.Equal("9級", manager.GetLevel());
            }
        }

        [Fact]
        public void WriteExamInfos_RecordsTheDayAndTheGradeOnlyOnAPass()
        {
            using (new TempDocuments())
            {
                Register(new[] { "山田", "太郎", "2012", "4", "15", "10級" });
                int taro = ReadBack().RegistedInfos[0].userID;
                var manager = ReadBack(taro);
                // EndView clears isSelect before it records the exam.
                manager.isSelect = false;

                // Nine correct is below the pass mark: the level stays, but the exam day is still
                // recorded.
                manager.WriteExamInfos("9級", 9);
                manager = ReadBack(taro);
                Assert.Equal("10級", manager.GetLevel());
                Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), manager.GetLastDay());

                // Ten correct passes, so the level becomes the one taken.
                manager.WriteExamInfos("9級", 10);
                manager = ReadBack(taro);
                Assert.Equal("9級", manager.GetLevel());
            }
        }

        [Fact]
        public void BirthDateSearch_FindsAMonthAndDayTypedWithLeadingZeros()
        {
            using (new TempDocuments())
            {
                // "03" and "05" are stored as "3" and "5", so a search must use the values without
                // leading zeros.
                Register(new[] { "山田", "太郎", "1999", "03", "05", "" });
                var manager = ReadBack();

                // The values FindView and SelectWindow search with for "19990305".
                Assert.Single(manager.RegistedInfos.FindAll(x => x.year == "1999" && x.month == "3" && x.day == "5"));
            }
        }
    }
}
