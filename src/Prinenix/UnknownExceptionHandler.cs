/*
 * Routes unhandled exceptions from WinForms UI threads and from the AppDomain into a single
 * ErrorHandlerEvent. Init must be called to hook both sources. Calling it twice subscribes twice,
 * so each error is raised twice. Each handler packages the exception, its source, the sender and
 * the current thread name into an ErrorData. ErrorData derives type, site, file, line and message
 * details lazily from the stored exception when those properties are read. If no subscriber is
 * attached, the error is not reported anywhere.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Prinenix
{
    internal class UnknownExceptionHandler
    {
        internal static string TerminatingDialog_Message = string.Empty;

        internal static string TerminatingDialog_Title = string.Empty;

        internal event Action<UnknownExceptionHandler.ErrorData> ErrorHandlerEvent;

        internal void Init()
        {
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Copying the delegate first means that removing the last handler between the null
            // check and the call cannot cause a null invocation.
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

            public string ExceptionType
            {
                // Gives the full type name, e.g. "System.NullReferenceException".
                get { return ErrorException.GetType().FullName; }
            }

            /// <summary>
            /// The member that threw, as Type.Member; null for an exception that was never thrown.
            /// </summary>
            public string ExceptionClassName
            {
                get
                {
                    MethodBase site = ErrorException.TargetSite;
                    return site == null ? null : site.DeclaringType.FullName + "." + site.Name;
                }
            }

            public string ExceptionSourceFilePath
            {
                // Returns null when the stack has no frames or no debug symbols supply a file
                // name.
                get { StackFrame frame = TopFrame(); return frame == null ? null : frame.GetFileName(); }
            }

            /// <summary>
            /// 0 when the top frame has no line information.
            /// </summary>
            public int ExceptionSourceLineNumber
            {
                get { StackFrame frame = TopFrame(); return frame == null ? 0 : frame.GetFileLineNumber(); }
            }

            public string ExceptionMessage
            {
                get { return ErrorException.Message; }
            }

            private StackFrame TopFrame()
            {
                // A new StackTrace is built on every call, with file information requested. Frame
                // 0 is the innermost frame, where the exception was thrown, and it is null when
                // the trace has no frames.
                return new StackTrace(ErrorException, true).GetFrame(0);
            }
        }
    }
}
