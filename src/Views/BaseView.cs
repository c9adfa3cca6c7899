/*
 * Base for the views shown inside the flash window. It holds an auto-start timer that derived
 * views configure, plus navigation helpers that each stop that timer and then ask
 * FlashWindow.Instance to switch views. DoEvents lets already-queued dispatcher work run before
 * the caller goes on.
 */
using System.Windows;
using System.Windows.Threading;

namespace FlashAnzanKyogi.Views
{
    public class BaseView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Created here without an interval or Tick handler; derived views set those, and this
        /// class only starts and stops it.
        /// </summary>
        protected DispatcherTimer timer_auto_start = new DispatcherTimer();

        public BaseView()
            : base()
        {
        }
        /// <summary>
        /// 自動スタートさせます。
        /// </summary>
        public void StartAutoStart()
        {
            timer_auto_start.Start();
        }

        /// <summary>
        /// 自動スタートしないようにします。
        /// </summary>
        public void StopAutoStart()
        {
            if (timer_auto_start != null)
            {
                timer_auto_start.Stop();
            }
        }

        /// <summary>
        /// Only stops the timer and asks FlashWindow for no view change.
        /// </summary>
        protected void GoToBlankPage() 
        {
            StopAutoStart();
        }

        /// <summary>
        /// Stopping first means the outgoing view's auto-start cannot fire after FlashWindow has
        /// moved to another view; the other GoTo helpers follow the same order.
        /// </summary>
        protected void GoToLevelDisplayPage() 
        {
            StopAutoStart();
            FlashWindow.Instance.GoToLevelDisplayView();
        }

        protected void GoToEndPage() 
        {
            StopAutoStart();
            FlashWindow.Instance.GoToEndView();
        }

        protected void GoToCountDownPage() 
        {
            StopAutoStart();
            FlashWindow.Instance.GoToCountDownView();
        }

        protected void GoToFlashPage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToFlashView();
        }

        public void GoToInputPage() 
        {
            StopAutoStart();
            FlashWindow.Instance.GoToInputView();
        }

        public void GoToFindPage() 
        {
            StopAutoStart();
            FlashWindow.Instance.GoToFindView();
        }

        public void GoToRegistedPage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToRegistedView();
        }

        public void GoToResultView()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToResultView();
        }
        
        /// <summary>
        /// スレッドの処理を解放します
        /// </summary>
        public void DoEvents()
        {
            // Pushes a nested dispatcher frame and queues a Background-priority callback that ends
            // it. Background runs after input and render priorities, so the call returns only once
            // the higher-priority work already queued, such as layout and rendering, has run.
            DispatcherFrame f = new DispatcherFrame();
            var exitOperationCallback = new DispatcherOperationCallback(ExitFrames);
            Dispatcher.CurrentDispatcher.BeginInvoke(
            DispatcherPriority.Background, exitOperationCallback, f);
            Dispatcher.PushFrame(f);
        }
        private object ExitFrames(object obj)
        {
            ((DispatcherFrame)obj).Continue = false;
            return null;
        }
    }
}
