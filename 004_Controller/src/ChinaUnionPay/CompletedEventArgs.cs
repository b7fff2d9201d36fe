namespace Tiger.EShop.Controller.ChinaUnionPay
{
    using System;
    using System.ComponentModel;

    /// <summary>Encrypt 异步调用完成时的参数 (EncryptCompletedEventHandler)</summary>
    public class EncryptCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The constructor is internal, so only this assembly can raise the event; the base class
        /// carries the error, the cancel flag and the user state.
        /// </summary>
        internal EncryptCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>Decrypt 异步调用完成时的参数 (DecryptCompletedEventHandler)</summary>
    public class DecryptCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Same shape as EncryptCompletedEventArgs: there is no result payload, only the base
        /// error, cancel flag and user state.
        /// </summary>
        internal DecryptCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }
}
