using System;
using System.Linq;

using System.Windows;

namespace CloudClippy.Model
{
    /// <summary>
    /// Thrown if the connection to the connection provider does not work
    /// </summary>
    class ConnectionException : ApplicationException
    {
        public ConnectionException()
            : base()
        { }
    }

    /// <summary>
    /// Thrown if the connection to the api provider does not work
    /// 
    /// Wraps a detailed connection exception so views need only to catch one
    /// exception type
    /// 
    /// Contains additional informaiton about the exception
    /// </summary>
    class ApiException : ApplicationException
    {
        public ApiException()
            : base()
        { }

        /// <summary>
        /// The server answer is appended to the message. For example, "Bad" with "x" gives
        /// "Bad---SERVERANSWER:---x---". A null answer shows as NULL and a null message as empty.
        /// </summary>
        public ApiException(String message, String restAnswer)
            : base(String.Concat(message ?? "", "---SERVERANSWER:---", restAnswer ?? "NULL", "---")) { }

        public ApiException(String message, Exception innerException, String restAnswer)
            : base(String.Concat(message ?? "", "---SERVERANSWER:---", restAnswer ?? "NULL", "---"), innerException) { }

    }

    /// <summary>
    /// Thrown if there is no network connection
    /// </summary>
    class NoConnectionException : ApplicationException
    {
        public NoConnectionException()
            : base()
        { }
    }

    /// <summary>
    /// Thrown when login not successful. Contains enum of exact error
    /// </summary>
    class LoginException : ApiException
    {
        private LoginErrorEnum loginErrorEnum;

        public LoginErrorEnum LoginErrorEnum
        {
            get { return loginErrorEnum; }
        }


        /// <summary>
        /// Uses the parameterless base, so the message carries no server answer. Callers read the
        /// exact error from LoginErrorEnum.
        /// </summary>
        public LoginException(LoginErrorEnum loginErrorEnum)
            : base()
        {
            this.loginErrorEnum = loginErrorEnum;
        }
    }

    /// <summary>
    /// Containts arguments (message and error or saving or normal message)
    /// for cusom messagebox
    /// </summary>
    public class ErrorMessageEventArgs : EventArgs
    {
        public String Message { get; set; }
        public MessageBoxImage Type { get; set; }

        /// <summary>
        /// Type selects the icon of the custom message box.
        /// </summary>
        public ErrorMessageEventArgs(String message, MessageBoxImage type)
        {
            this.Message = message;
            this.Type = type;
        }
    }
}
