/*
 * Plays the game's sound effects through static state shared by all callers. Initialize must run
 * first, because it creates the XAudio2 device and mastering voice and opens the countdown wav
 * into a shared stream. SetVolume and most PlaySound cases use that state, and Uninitialize
 * releases it. PlaySound chooses by sound type: Answer plays one of six files at random and waits
 * for it to finish, pass and failure play their voice files without waiting, and every other type
 * replays the shared countdown stream. The use_xaudio2 flag selects XAudio2 or NAudio WaveOut, and
 * Initialize sets it to true.
 */
using System;
using NAudio.Wave;
using System.IO;

namespace FlashAnzanKyogi
{
    public class SoundManager
    {
        /// <summary>
        /// サウンドの種類
        /// </summary>
        public enum SoundType
        {
            StartUp
            , LevelDisplay
            , CoundDown
            , Flash
            , EnterAnswer
            , Answer
            , result_pass
            , result_failure
        };

        //指定の音源wavファイルの相対パス
        private const string COUNTDOWN_SOUND_PATH = @"./sounds/Cbc1.wav";
        private const string FLASH_SOUND_PATH = @"./sounds/Cbc1.wav";
        private const string Result_Pass_SOUND_PATH = @"./sounds/PassVoice.wav";
        private const string Result_Failure_SOUND_PATH = @"./sounds/FailureVoice.wav";

        
        //xaudio2による再生を使うならTrue
        private static bool use_xaudio2 = true;
        //xaudio2
        private static SharpDX.XAudio2.MasteringVoice masteringVoice = null;
        private static SharpDX.XAudio2.XAudio2 xaudio2 = null;
        //xaudio2
        private static SharpDX.Multimedia.SoundStream stream = null;
        //naudio
        private static WaveStream audioStream = null;

        //サウンド関係の初期化
        public static void Initialize()
        {
            // The flag is set here, so it decides which branch below runs and which objects later
            // calls can rely on.
            use_xaudio2 = true;
            if(use_xaudio2){
                //デバイス初期化
                xaudio2 = new SharpDX.XAudio2.XAudio2();
                masteringVoice = new SharpDX.XAudio2.MasteringVoice(xaudio2);
                //ファイル開く
                stream = new SharpDX.Multimedia.SoundStream(File.OpenRead(COUNTDOWN_SOUND_PATH));
            }else{
                // Opens the same countdown file through NAudio for the WaveOut branch of
                // PlaySound.
                audioStream = new WaveFileReader(COUNTDOWN_SOUND_PATH);
            }
        }

        //終了処理
        public static void Uninitialize()
        {
            //ファイル開放
            if(stream != null){
                stream.Dispose();
                // Setting the field to null makes a second Uninitialize call skip this disposal.
                stream = null;
            }

            //デバイス開放
            if (use_xaudio2 && xaudio2 != null)
            {
                // The mastering voice is disposed before the XAudio2 device it was created on.
                masteringVoice.Dispose();
                xaudio2.Dispose();
            }
        }

        //音量設定
        public static void SetVolume(float volume)
        {
            // Depends on Initialize having created masteringVoice, and scales every source voice
            // routed through it.
            masteringVoice.SetVolume(volume);
        }

        /// <summary>
        /// 指定のサウンドファイルを再生する
        /// </summary>
        /// <param name="path">サウンドファイルのパス</param>
        /// <param name="sync">再生終了まで待つならTrue</param>
        public static void PlaySoundFile(string path, bool sync=false)
        {
            // A new SoundPlayer is built on each call, and sync set to true blocks the caller
            // until playback ends.
            var soundPlayer = new System.Media.SoundPlayer(path);
            if(sync){
                soundPlayer.PlaySync();
            }else{
                soundPlayer.Play();
            }
        }
 
        //サウンド再生
        public static void PlaySound(SoundType soundType){
            switch(soundType){
                case SoundType.Answer:
                    var items = new []{
                        @"./sounds/1-1.WAV", 
                        @"./sounds/2-1.WAV", 
                        @"./sounds/3-1.WAV", 
                        @"./sounds/4-1.WAV", 
                        @"./sounds/5-1.WAV", 
                        @"./sounds/6-1.WAV"};
                    // Next(6) returns 0 to 5, so each of the six files can be chosen.
                    var random = new Random().Next(items.Length);
                    // Plays synchronously, so PlaySound returns only after the answer sound
                    // finishes.
                    PlaySoundFile(items[random], true);
                    break;
                //合格音
                case SoundType.result_pass:
                    PlaySoundFile(Result_Pass_SOUND_PATH);
                    break;
                //不合格音
                case SoundType.result_failure:
                    PlaySoundFile(Result_Failure_SOUND_PATH);
                    break;
                default:
                    // This case covers StartUp, LevelDisplay, CoundDown, Flash and EnterAnswer,
                    // which all replay the one stream loaded in Initialize.
                    if(use_xaudio2){
                        PlaySoundStream(xaudio2, stream);        
                    }else{
                        var player = new WaveOut();

                        player.DesiredLatency = 100;
                        player.Init(audioStream);
                        // The shared stream is rewound so each play starts from the beginning.
                        audioStream.Seek(0, SeekOrigin.Begin);
                        player.Play();

                        // The handler disposes the WaveOut after playback stops, since nothing
                        // else keeps a reference to it.
                        player.PlaybackStopped += (object sender, StoppedEventArgs e) =>
                        {
                            player.Dispose();
                        };
                    }
                    break;
            }
        }

        //デバイス指定で再生を行う
        private static void PlaySoundStream(SharpDX.XAudio2.XAudio2 device, SharpDX.Multimedia.SoundStream stream)
        {
            // The shared stream is reused on every call, so it is rewound before its data is read
            // into the buffer.
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            // The buffer holds the whole stream, and EndOfStream marks it as the last buffer the
            // voice will receive.
            SharpDX.XAudio2.AudioBuffer buffer = new SharpDX.XAudio2.AudioBuffer
            {
                Stream = stream.ToDataStream(),
                AudioBytes = (int)stream.Length,
                Flags = SharpDX.XAudio2.BufferFlags.EndOfStream
            };

            SharpDX.Multimedia.WaveFormat waveFormat = stream.Format;
            // A new source voice is created and started on each call, and PlaySound returns
            // without waiting for it to finish.
            SharpDX.XAudio2.SourceVoice sourceVoice = new SharpDX.XAudio2.SourceVoice(device, waveFormat, true);
            
            sourceVoice.SubmitSourceBuffer(buffer, stream.DecodedPacketsInfo);
            sourceVoice.Start();
        }
    }
}
