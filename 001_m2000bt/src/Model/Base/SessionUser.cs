/*
 * Keeps the single logged-in session for the whole app. SetSession fills in the login, device
 * name, two config bit words and firmware text after a connection, and ResetSession clears them.
 * Both raise IsSessionStatusChanged so listeners can read the new state. checkflagstatus reads one
 * option bit, treating the two 32-bit config words as one 0-63 bit range.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;

namespace m2000bt.Model.Base
{
    public sealed class SessionUser
    {
        private static readonly SessionUser instance = new SessionUser();
        private SessionUser()
        {
            _login = null;
            _motDePass = null;
            _m2000name = null;
            _m2000firmwareversion = null;
            _type = ConstSession.Type.NONE;
            _isSessionActive = false;
            _isTimeOutOccured = false;
            _vibrationFeedBack = false;
            _config1 = 0x0;
            _config2 = 0x0;
        }

        public event EventHandler IsSessionStatusChanged;

        public ConstSession.Type _type;
        public String _login;
        public String _motDePass;
        public String _m2000name;
        public Boolean _isTimeOutOccured;
        public Boolean _isSessionActive;
        public byte _no_user;
        public UInt32 _config1;
        public UInt32 _config2;
        public String _m2000firmwareversion;
        public Boolean _vibrationFeedBack;

        public static SessionUser Instance
        {
            get
            {
                return instance;
            }
        }


        /// <summary>
        /// Marks the session active and clears the timeout flag together with storing the values,
        /// so subscribers see a consistent state when the event fires. _no_user and
        /// _vibrationFeedBack are left as they were.
        /// </summary>
        public void SetSession(String login, String motDePass, String m2000str, ConstSession.Type typeSession, UInt32 config1temp, UInt32 config2temp, int versionTemp)
        {
            _login = login;
            _motDePass = motDePass;
            _m2000name = m2000str;
            _type = typeSession;
            _isSessionActive = true;
            _isTimeOutOccured = false;
            _config1 = config1temp;
            _config2 = config2temp;

            String majtemp, minotemp;
            // versionTemp holds the major number above bit 8 and the minor in the low byte; 0x020A
            // becomes "2.10".
            majtemp = (versionTemp >> 8).ToString();
            minotemp = ((versionTemp >> 0) & 0xFF).ToString();
            _m2000firmwareversion = majtemp + "." + minotemp;

            IsSessionStatusChanged.Invoke(Instance, new EventArgs());

        }

        /// <summary>
        /// Bits 0-31 come from _config1 and bits 32-63 from _config2. C# keeps only the low five
        /// bits of a uint shift count, so bitposn 40 reads bit 8 of _config2. A bitposn of 64 or
        /// more returns false.
        /// </summary>
        public bool checkflagstatus(byte bitposn)
        {
            UInt32 c1 = _config1;
            UInt32 c2 = _config2;

            if (bitposn < 32)
            {
                if (((c1 >> bitposn) & 0x01) != 0)
                {
                    return true;
                }
                else return false;
            }
            else if (bitposn < 64)
            {
                if (((c2 >> bitposn) & 0x01) != 0)
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Clears the credentials, device name, version and config words but keeps _type.
        /// Exceptions from event handlers are caught, so the cleared fields stay cleared and
        /// nothing reaches the caller.
        /// </summary>
        public void ResetSession()
        {
            try
            {
                _login = null;
                _motDePass = null;
                _m2000name = null;
                _m2000firmwareversion = null;
                _isSessionActive = false;
                _isTimeOutOccured = false;
                _config1 = 0x0;
                _config2 = 0x0;
                IsSessionStatusChanged.Invoke(Instance, new EventArgs());
            }
            catch (Exception)
            {

            }
        }
    }
}
