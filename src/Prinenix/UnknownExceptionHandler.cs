using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace Prinenix
{
    /// <summary>
    /// Forwards unhandled exceptions from both the UI thread and other threads to subscribers of
    /// ErrorHandlerEvent as ErrorData.
    /// </summary>
    internal class UnknownExceptionHandler
    {
        internal static string TerminatingDialog_Message = string.Empty;

        internal static string TerminatingDialog_Title = string.Empty;

        /// <summary>
        /// If nothing subscribes, both handlers do nothing, so errors are neither reported nor
        /// shown.
        /// </summary>
        internal event Action<UnknownExceptionHandler.ErrorData> ErrorHandlerEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Init()
        {
            // Call once before Application.Run; calling again subscribes twice and each error is
            // reported twice.
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Copies the delegate so a subscriber removed on another thread cannot null it between
            // the check and the call.
            Action<UnknownExceptionHandler.ErrorData> errorHandlerEvent = ErrorHandlerEvent;
            if (errorHandlerEvent != null)
            {
                errorHandlerEvent(new UnknownExceptionHandler.ErrorData
                {
                    HandleType = UnknownExceptionHandler.Type_UnknownExceptionHandler.Application_ThreadException,
                    Sender = sender,
                    ErrorException = e.Exception,
                    ThreadName = Thread.CurrentThread.Name
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Action<UnknownExceptionHandler.ErrorData> errorHandlerEvent = ErrorHandlerEvent;
            if (errorHandlerEvent != null)
            {
                errorHandlerEvent(new UnknownExceptionHandler.ErrorData
                {
                    HandleType = UnknownExceptionHandler.Type_UnknownExceptionHandler.AppDomain_CurrentDomain_UnhandledException,
                    Sender = sender,
                    ErrorException = (Exception)e.ExceptionObject,
                    ThreadName = Thread.CurrentThread.Name
                });
            }
        }

        /// <summary>
        /// Marked Flags, but the first member is 0, so it cannot be tested as a flag; compare
        /// values for equality instead.
        /// </summary>
        [Flags]
        internal enum Type_UnknownExceptionHandler
        {
            Application_ThreadException = 0,
            AppDomain_CurrentDomain_UnhandledException = 1
        }

        internal class ErrorData
        {
            public UnknownExceptionHandler.Type_UnknownExceptionHandler HandleType { get; set; }

            public object Sender { get; set; }

            public Exception ErrorException { get; set; }

            public string ThreadName { get; set; }
        }
    }
}
