/*
 * Carries an authorization state as event data, fixed once when the event arguments are
 * constructed.
 */
using System;

namespace AccessMonitorDataManager.Models.EventArgs
{
    /// <summary>
    /// Authorized is the zero value, so a default AuthState reads as Authorized.
    /// </summary>
    public enum AuthState
    {
        Authorized,
        NotAuthorized
    }

    public class AuthStateChangedEventArgs : System.EventArgs
    {
        public AuthStateChangedEventArgs(AuthState state)
        {
            AuthState = state;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public AuthState AuthState { get; private set; }
    }
}
