// Device stand-in behind the Plugin.BLE stand-in: one simulated Zenvinix M2000 access-control central, "M2000BT".
// It reassembles the app's BLE chunks written to TX ([seq, total, n, n bytes]), decodes the Zenvinix frame
// (STX LEN_H LEN_L CMD DATA ETX CRC_L CRC_H, CRC as the app computes it), executes the command against its memory
// and answers, framed and chunked the same way, as RX notifications from its own thread, as a device would.
// Every answer is computed from the request and the memory (ref/protocol.md sections 2-5).
// M2000BT_CENTRAL names a file where the memory is kept between runs (text, one "key hex" line per item); unset: memory only.
// Stand-in-only members, for tests and the screen: Current, Reset(), DropLink(), PresentBadge(id), Busy, Execute(cmd, data)
// and the read-only views of the memory (Name, NotInitialised, Session(i), Relays, Groups, TimeSlot(n), Days,
// Periods, Users, Events, LoggedInSession, Connected).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Plugin.BLE
{
    public sealed class SimulatedCentral
    {
        public static SimulatedCentral Current { get; } = new SimulatedCentral(Environment.GetEnvironmentVariable("M2000BT_CENTRAL"));

        static readonly byte[] Version = { 0x03, 0x00 };   // firmware 3.0 (the SlimPlus page wants > 1.1)
        const string Mac = "C4F0A2B12000";
        const int MaxUsers = 2000, MaxGroups = 32, MaxEvents = 5000, MaxDays = 118, BadgeWaitMs = 4000;
        // NACK codes (16-bit, big-endian after 0x15). 10002/10004/10006/10009/10010 are the ones the app names.
        const int ErrIndex = 10001, ErrFull = 10002, ErrSpace = 10004, ErrExists = 10006, ErrNoUser = 10007,
            ErrFormat = 10008, ErrGroupIndex = 10009, ErrNoGroup = 10010, ErrNotLogged = 10011, ErrRelayOff = 10012, ErrUnknown = 10013;
        // Event types (ConstEvenement.Event).
        const byte EvRadioOk = 0x01, EvRadioUnknown = 0x04, EvForcedOpen = 0x17, EvLogin = 0x20;

        readonly object _lock = new object();
        readonly string _file;
        readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();   // frames and link drops, in the order they come
        internal readonly SimService Uart;
        internal Guid DeviceId { get; } = Guid.Parse("00000000-0000-0000-0000-" + Mac);

        // Memory. Blocks are kept in the layout the app writes them (ref/protocol.md 3.3).
        byte[] _gen;                                   // SET_CONFIG_GENERALE block: firstInit, mode, N, name, apb, apbT(2), ts(4), crypto
        byte[][] _relays = new byte[4][];              // 8 bytes each
        byte[][] _sessions = new byte[6][];            // L, login, P, pwd, CONF1(4), CONF2(4)
        List<byte[]> _groups = new List<byte[]>();     // G[14], N, name
        byte[][] _slots = new byte[8][];               // T[144], N, name
        List<byte[]>[] _days = { new List<byte[]>(), new List<byte[]>() };   // [0] public holidays, [1] special days; 4 bytes each
        byte[][] _periods = new byte[2][];             // 5 x 7 bytes
        List<byte[]> _users = new List<byte[]>();      // user records, sorted by id
        List<byte[]> _events = new List<byte[]>();     // 12 bytes each, oldest first
        long _clockOffset;                             // ticks, from SET_DATE_HEURE

        // Link state.
        bool _link, _notify;
        int _session = -1;
        readonly List<byte> _rx = new List<byte>();
        int _rxSeq;
        uint? _badge;
        int _inFlight;                                 // frames received and not answered yet
        bool _waitingBadge;
        readonly DateTime[] _relayUntil = new DateTime[4];
        readonly bool[] _relayLatched = new bool[4];

        SimulatedCentral(string file)
        {
            _file = string.IsNullOrEmpty(file) ? null : file;
            Uart = new SimService(this);
            if (!Load()) Factory();
            new Thread(AnswerLoop) { IsBackground = true, Name = "M2000BT central" }.Start();
        }

        // ---- stand-in-only API ----
        public bool Connected { get { lock (_lock) return _link; } }
        /// <summary>A frame is being answered (not while the reader waits for a badge, which waits for a person).</summary>
        public bool Busy { get { lock (_lock) return _inFlight > 0 && !_waitingBadge; } }
        public int? LoggedInSession { get { lock (_lock) return _session < 0 ? (int?)null : _session; } }
        public string Name { get { lock (_lock) return Ascii(_gen, 3, _gen[2]); } }
        public bool NotInitialised { get { lock (_lock) return _gen[0] != 0; } }
        public (string Login, string Password, uint Rights1, uint Rights2) Session(int i)
        {
            lock (_lock) { var s = _sessions[i]; int p = 1 + s[0]; return (Ascii(s, 1, s[0]), Ascii(s, p + 1, s[p]), U32(s, s.Length - 8), U32(s, s.Length - 4)); }
        }
        public IReadOnlyList<byte[]> Relays { get { lock (_lock) return _relays.Select(r => (byte[])r.Clone()).ToArray(); } }
        public IReadOnlyList<byte[]> Groups { get { lock (_lock) return _groups.Select(g => (byte[])g.Clone()).ToArray(); } }
        public byte[] TimeSlot(int n) { lock (_lock) return (byte[])_slots[n - 1].Clone(); }
        public IReadOnlyList<byte[]> Days(bool special) { lock (_lock) return _days[special ? 1 : 0].Select(d => (byte[])d.Clone()).ToArray(); }
        public byte[] Periods(bool special) { lock (_lock) return (byte[])_periods[special ? 1 : 0].Clone(); }
        public IReadOnlyList<(uint Id, string Name, string FirstName, ushort Group, byte[] Record)> Users
        {
            get { lock (_lock) return _users.Select(u => (UserId(u), Ascii(u, 15, u[14]), Ascii(u, 16 + u[14], u[15 + u[14]]), (ushort)(u[12] << 8 | u[13]), (byte[])u.Clone())).ToArray(); }
        }
        public IReadOnlyList<(byte Type, uint Id, byte Channel, byte Relay, DateTime Date)> Events
        {
            get { lock (_lock) return _events.Select(e => (e[1], UserId(e, 3), (byte)(e[2] >> 4), e[6], EventDate(e))).ToArray(); }
        }

        /// <summary>Back to factory contents (and saved to the memory file, if any). The link stays as it is.</summary>
        public void Reset() { lock (_lock) { Factory(); Save(); } }

        /// <summary>The central drops the BLE link: the adapter raises DeviceConnectionLost.</summary>
        public void DropLink() => ((BleImplementation)CrossBluetoothLE.Current).SimAdapter.LinkLost();

        /// <summary>A badge is presented to the central's reader; the pending or next WAIT_USER_ID returns it.</summary>
        public void PresentBadge(uint id) { lock (_lock) { _badge = id & 0xFFFFFF; Monitor.PulseAll(_lock); } }

        /// <summary>Runs one command directly against the memory (no BLE, no login needed); returns the reply DATA or null.</summary>
        public byte[] Execute(byte cmd, byte[] data) { lock (_lock) return Run(cmd, (byte[])(data ?? new byte[0]).Clone(), true); }

        // ---- link ----
        internal void Connect() { lock (_lock) { _link = true; _notify = false; _session = -1; _rx.Clear(); _rxSeq = 0; } }
        internal void Disconnect()
        {
            lock (_lock) { _link = false; _notify = false; _rx.Clear(); _rxSeq = 0; }
            _work.Add(() => { lock (_lock) if (!_link) _session = -1; });   // after the frames received before the drop
        }
        internal void SetNotify(bool on) { lock (_lock) _notify = on && _link; }

        internal bool Receive(byte[] chunk)
        {
            lock (_lock)
            {
                if (!_link) return false;
                if (chunk.Length < 3 || chunk[2] > chunk.Length - 3 || chunk[0] == 0 || chunk[0] > chunk[1]) { _rx.Clear(); _rxSeq = 0; return true; }
                if (chunk[0] == 1) { _rx.Clear(); _rxSeq = 0; }
                if (chunk[0] != _rxSeq + 1) { _rx.Clear(); _rxSeq = 0; return true; }
                _rxSeq = chunk[0];
                for (int i = 0; i < chunk[2]; i++) _rx.Add(chunk[3 + i]);
                if (_rxSeq == chunk[1])
                {
                    // Executed in order by the central's thread: a link dropped after the write does not undo it.
                    var frame = _rx.ToArray();
                    _inFlight++;
                    _work.Add(() =>
                    {
                        try { byte[] reply; lock (_lock) reply = Handle(frame); if (reply != null) Answer(reply); }
                        finally { lock (_lock) _inFlight--; }
                    });
                    _rx.Clear(); _rxSeq = 0;
                }
                return true;
            }
        }

        void AnswerLoop()
        {
            foreach (var work in _work.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Console.Error.WriteLine("M2000BT central stand-in: " + e); }
            }
        }

        void Answer(byte[] reply)
        {
            foreach (var chunk in Chunks(reply))
            {
                lock (_lock) if (!_link || !_notify) break;
                Uart.Rx.Notify(chunk);
            }
        }

        // Whole Zenvinix frame in, whole reply frame out (null: no reply).
        byte[] Handle(byte[] f)
        {
            if (f.Length < 4 || f[0] != 0x02) return null;
            int len = f[1] << 8 | f[2];
            byte cmd = f[3];
            if (len < 1 || len > 512 || f.Length != len + 6 || f[3 + len] != 0x03 || (f[4 + len] | f[5 + len] << 8) != Crc(f, 3, 3 + len))
                return Frame(cmd, Nack(ErrFormat));
            var reply = Run(cmd, f.Skip(4).Take(len - 1).ToArray(), false);
            return reply == null ? null : Frame(cmd, reply);
        }

        // CRC-16 exactly as ProtocolZenvinix.CalculCRC16Trame over [CMD, DATA]: it starts at the third byte (DATA[1]).
        static ushort Crc(byte[] b, int start, int end)
        {
            int crc = 0;
            for (int j = start + 2; j < end; j++)
            {
                int d = b[j];
                for (int i = 0; i < 8; i++, d >>= 1)
                {
                    int flag = crc ^ d;
                    crc >>= 1;
                    if ((flag & 1) != 0) crc = (crc | 0x8000) ^ 0x2001;
                }
            }
            return (ushort)crc;
        }

        static byte[] Frame(byte cmd, byte[] data)
        {
            var f = new List<byte> { 0x02, (byte)((data.Length + 1) >> 8), (byte)(data.Length + 1), cmd };
            f.AddRange(data);
            f.Add(0x03);
            var crc = Crc(f.ToArray(), 3, 4 + data.Length);
            f.Add((byte)crc); f.Add((byte)(crc >> 8));
            return f.ToArray();
        }

        static IEnumerable<byte[]> Chunks(byte[] frame)
        {
            int total = (frame.Length + 16) / 17;
            for (int i = 0; i < total; i++)
            {
                int n = Math.Min(17, frame.Length - i * 17);
                var c = new byte[3 + n];
                c[0] = (byte)(i + 1); c[1] = (byte)total; c[2] = (byte)n;
                Array.Copy(frame, i * 17, c, 3, n);
                yield return c;
            }
        }

        // ---- commands ----
        static byte[] Ack() => new byte[] { 0x06, 0x00 };
        static byte[] Nack(int code) => new byte[] { 0x15, (byte)(code >> 8), (byte)code };
        static byte[] Cat(params IEnumerable<byte>[] parts) => parts.SelectMany(p => p).ToArray();
        static byte[] B(params byte[] b) => b;

        byte[] Run(byte cmd, byte[] d, bool direct)
        {
            if (!direct && _session < 0 && cmd != 0x44 && cmd != 0x36 && cmd != 0x81)
                return Nack(ErrNotLogged);
            _dirty = false;
            byte[] reply;
            try { reply = Dispatch(cmd, d); }
            catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException) { reply = Nack(ErrFormat); }
            if (_dirty) Save();
            return reply;
        }

        bool _dirty;
        void Changed() => _dirty = true;

        byte[] Dispatch(byte cmd, byte[] d)
        {
            int n = d.Length;
            switch (cmd)
            {
                case 0x44: return Login(d);                                                   // CONNEXION
                case 0x36: return (byte[])Version.Clone();                                  // GET_VERSION
                case 0x64:                                                                    // SET_DATE_HEURE
                    if (n != 7) return Nack(ErrFormat);
                    try { _clockOffset = (new DateTime(d[0] << 8 | d[1], d[2], d[3], d[4], d[5], d[6]) - DateTime.Now).Ticks; }
                    catch (ArgumentException) { return Nack(ErrIndex); }
                    return Ack();
                case 0x38:                                                                    // GET_CONFIG_GENERALE
                    return Cat(_gen.Take(2), Version, Encoding.ASCII.GetBytes(Mac),
                        B((byte)(_users.Count >> 8), (byte)_users.Count), _gen.Skip(2));
                case 0x39:                                                                    // SET_CONFIG_GENERALE
                    if (n < 3 || d[2] > 20 || n != 11 + d[2]) return Nack(ErrFormat);
                    _gen = d; Changed(); return Ack();
                case 0x37: return Cat(_relays);                                               // GET_CONFIG_RELAY (always 4)
                case 0x35:                                                                    // SET_CONFIG_RELAY
                    if (n % 8 != 0 || n > 32) return Nack(ErrFormat);
                    for (int i = 0; i < n / 8; i++) _relays[i] = d.Skip(i * 8).Take(8).ToArray();
                    Changed(); return Ack();
                case 0x46:                                                                    // GET_CONFIG_USERS (a session)
                    if (n < 1 || d[0] > 5) return Nack(ErrIndex);
                    return Cat(B(0x06), _sessions[d[0]]);
                case 0x45:                                                                    // SET_CONFIG_USERS (a session)
                    if (n < 1 || d[0] > 5) return Nack(ErrIndex);
                    if (!ValidSession(d, 1)) return Nack(ErrFormat);
                    _sessions[d[0]] = d.Skip(1).ToArray(); Changed(); return Ack();
                case 0x49:                                                                    // GET_GROUPE
                    if (n < 1 || d[0] >= _groups.Count) return Nack(ErrNoGroup);
                    return Cat(B(0x06, d[0]), _groups[d[0]]);
                case 0x48:                                                                    // SET_GROUPE
                    if (n < 16 || d[15] > 20 || n != 16 + d[15]) return Nack(ErrFormat);
                    if (d[0] > _groups.Count || d[0] >= MaxGroups) return Nack(ErrGroupIndex);
                    if (d[0] == _groups.Count) _groups.Add(d.Skip(1).ToArray()); else _groups[d[0]] = d.Skip(1).ToArray();
                    Changed(); return Ack();
                case 0x41:                                                                    // GET_PLAGE_HORAIRE
                    if (n < 1 || d[0] < 1 || d[0] > 8) return Nack(ErrIndex);
                    return Cat(B(0x06, d[0]), _slots[d[0] - 1]);
                case 0x34:                                                                    // SET_PLAGE_HORAIRE
                    if (n < 1 || d[0] < 1 || d[0] > 8) return Nack(ErrIndex);
                    if (n < 146 || d[145] > 20 || n != 146 + d[145]) return Nack(ErrFormat);
                    _slots[d[0] - 1] = d.Skip(1).ToArray(); Changed(); return Ack();
                case 0x43: case 0x60:                                                         // GET_JOUR_PERIODE_FERIE / _SPECIAL
                    {
                        int k = cmd == 0x43 ? 0 : 1;
                        return Cat(B(0x06, (byte)_days[k].Count), _days[k].SelectMany(x => x), _periods[k]);
                    }
                case 0x42: case 0x5F: return SetDays(cmd == 0x42 ? 0 : 1, d);                // SET_JOUR_FERIE / _SPECIAL
                case 0x72: case 0x71:                                                         // SET_PERIODE_FERIE / _SPECIAL
                    if (n != 35) return Nack(ErrFormat);
                    _periods[cmd == 0x72 ? 0 : 1] = d; Changed(); return Ack();
                case 0x53:                                                                    // GET_USER_BY_IDX
                    {
                        if (n != 2) return Nack(ErrFormat);
                        int idx = d[0] << 8 | d[1];
                        return idx < _users.Count ? UserReply(0x06, idx) : Nack(ErrIndex);
                    }
                case 0x66:                                                                    // GET_USER_BY_NUM
                    {
                        if (n != 3) return Nack(ErrFormat);
                        int idx = FindUser(UserId(d));
                        return idx >= 0 ? UserReply(0x06, idx) : Nack(ErrNoUser);
                    }
                case 0x69:                                                                    // GET_USER_BY_NAME
                    {
                        if (n < 3 || n != 3 + d[2]) return Nack(ErrFormat);
                        string q = Ascii(d, 3, d[2]).Trim();
                        for (int i = d[0] << 8 | d[1]; i < _users.Count; i++)
                            if (Ascii(_users[i], 15, _users[i][14]).StartsWith(q, StringComparison.OrdinalIgnoreCase)) return UserReply(0x06, i);
                        return B(0x15);
                    }
                case 0x47:                                                                    // EDIT_USER_BY_ID
                    {
                        if (!ValidUser(d, 0)) return Nack(ErrFormat);
                        int idx = FindUser(UserId(d));
                        if (idx < 0) return Nack(ErrNoUser);
                        _users[idx] = d; Changed(); return Ack();
                    }
                case 0x2F:                                                                    // DELETE_BLOC_USER
                    {
                        if (n != 3) return Nack(ErrFormat);
                        int idx = FindUser(UserId(d));
                        if (idx < 0) return Nack(ErrNoUser);
                        _users.RemoveAt(idx); Changed(); return Ack();
                    }
                case 0x63: return InsertUsers(d);                                             // TRANSFERT_BLOC_INSERT_V3
                case 0x65:                                                                    // TRANSFERT_BLOC_BASE_V3 (restore)
                    {
                        if (n < 2) return Nack(ErrFormat);
                        int idx = d[0] << 8 | d[1];
                        if (idx == 0) { _users.Clear(); Changed(); return Ack(); }          // start: the base is emptied
                        if (idx == 0xFFFF) return Ack();                                     // end
                        var rec = d.Skip(2).ToArray();
                        if (!ValidUser(rec, 0)) return Nack(ErrFormat);
                        int at = FindUser(UserId(rec));
                        if (at >= 0) _users[at] = rec;
                        else if (_users.Count >= MaxUsers) return Nack(ErrFull);
                        else AddUser(rec);
                        Changed(); return Ack();
                    }
                case 0x3B:                                                                    // WAIT_USER_ID
                    {
                        if (_badge == null) { _waitingBadge = true; Monitor.Wait(_lock, BadgeWaitMs); _waitingBadge = false; }   // the reader waits for a badge
                        if (_badge == null) return Nack(ErrNoUser);
                        uint id = _badge.Value; _badge = null;
                        return B(0x06, (byte)(id >> 16), (byte)(id >> 8), (byte)id);
                    }
                case 0x28:                                                                    // SET_ANTIPASSBACK: every user back to state 0
                    foreach (var u in _users) u[4] &= 0x3F;
                    Changed(); return Ack();
                case 0x16: return GetEvents(d);                                               // GET_EVENEMENT_RADIO
                case 0x18: _events.Clear(); Changed(); return Ack();                          // RAZ_EVENEMENT_RADIO
                case 0x68: Factory(); _session = -1; Changed(); return null;                  // RESET_M2000: no answer
                case 0x31: return B(IoStatus(0), IoStatus(1));                                // GET_IO_STATUS
                case 0x3A:                                                                    // ACTIVATE_RELAY
                    {
                        if (n < 1 || d[0] >= RelayCount) return Nack(ErrIndex);
                        if (_relays[d[0]][0] == 0) return Nack(ErrRelayOff);
                        Activate(d[0]);
                        Log(EvForcedOpen, 0, 0, d[0]);
                        return Ack();
                    }
                case 0x81: return Remote(d);                                                  // EMETEUR_BT
                default: return Nack(ErrUnknown);
            }
        }

        byte[] Login(byte[] d)
        {
            _session = -1;
            if (d.Length < 2 || 1 + d[0] >= d.Length || d.Length != 2 + d[0] + d[1 + d[0]]) return B(0x15, 0x01);
            string login = Ascii(d, 1, d[0]), pwd = Ascii(d, 2 + d[0], d[1 + d[0]]);
            bool known = false;
            for (int i = 0; i < 6; i++)
            {
                var s = Session(i);
                if (!string.Equals(s.Login, login, StringComparison.OrdinalIgnoreCase)) continue;
                known = true;
                if (!string.Equals(s.Password, pwd, StringComparison.OrdinalIgnoreCase)) continue;
                _session = i;
                Log(EvLogin, (uint)i, 0, 0xFF);
                return Cat(B(0x06, (byte)i), _sessions[i].Skip(_sessions[i].Length - 8));
            }
            return B(0x15, (byte)(known ? 0x02 : 0x01));   // 0x01 unknown login, 0x02 wrong password
        }

        byte[] SetDays(int k, byte[] d)
        {
            if (d.Length == 4)                         // one day (restore): added, or replaces the same date
            {
                int at = _days[k].FindIndex(x => x[1] == d[1] && x[2] == d[2] && x[3] == d[3]);
                if (at >= 0) _days[k][at] = d;
                else if (_days[k].Count >= MaxDays) return Nack(ErrSpace);
                else _days[k].Add(d);
            }
            else                                       // count + the whole list
            {
                if (d.Length < 1 || d.Length != 1 + 4 * d[0]) return Nack(ErrFormat);
                if (d[0] > MaxDays) return Nack(ErrSpace);
                _days[k] = Enumerable.Range(0, d[0]).Select(i => d.Skip(1 + 4 * i).Take(4).ToArray()).ToList();
            }
            Changed(); return Ack();
        }

        byte[] InsertUsers(byte[] d)
        {
            if (d.Length < 2) return Nack(ErrFormat);
            int nb = d[0] << 8 | d[1];
            var rec = d.Skip(2).ToArray();
            if (nb == 0 || !ValidUser(rec, 0)) return Nack(ErrFormat);
            uint first = UserId(rec);
            if (first + nb - 1 > 0xFFFFFF) return Nack(ErrIndex);
            if (_users.Count >= MaxUsers) return Nack(ErrFull);
            if (_users.Count + nb > MaxUsers) return Nack(ErrSpace);
            for (uint id = first; id < first + nb; id++) if (FindUser(id) >= 0) return Nack(ErrExists);
            for (uint id = first; id < first + nb; id++)   // nb users from one template, consecutive ids
            {
                var u = (byte[])rec.Clone();
                u[0] = (byte)(id >> 16); u[1] = (byte)(id >> 8); u[2] = (byte)id;
                AddUser(u);
            }
            Changed(); return Ack();
        }

        // Events dated in [date, date + nbDays), in lots of at most 42 from index "lot". Never a NACK (the app retries forever).
        byte[] GetEvents(byte[] d)
        {
            var hits = new List<byte[]>();
            int lot = 0;
            if (d.Length == 7)
            {
                lot = d[5] << 8 | d[6];
                try
                {
                    var from = new DateTime(2000 + d[0], d[1], d[2]);
                    var to = from.AddDays(d[3] << 8 | d[4]);
                    hits = _events.Where(e => EventDate(e) >= from && EventDate(e) < to).ToList();
                }
                catch (ArgumentException) { }
            }
            var part = hits.Skip(lot).Take(42).ToList();
            int next = lot + part.Count;
            return Cat(B(0x06, (byte)(next >= hits.Count ? 1 : 0), (byte)part.Count, (byte)(next >> 8), (byte)next), part.SelectMany(e => e));
        }

        // A remote (the SlimPlus page) presses a channel: valid if the id is a known user; its group's channel masks pick the relay.
        byte[] Remote(byte[] d)
        {
            if (d.Length != 4) return B(0x15, EvRadioUnknown);
            uint id = UserId(d);
            byte ch = d[3];
            int idx = FindUser(id);
            if (idx < 0) { Log(EvRadioUnknown, id, ch, 0xFF); return B(0x15, EvRadioUnknown); }
            byte relay = 0xFF;
            int g = _users[idx][12] << 8 | _users[idx][13];
            if (g < _groups.Count && ch >= 1 && ch <= 6)
            {
                var gr = _groups[g];
                int mask = 1 << (ch - 1), canal0 = gr[0] >> 2, canal1 = (gr[0] & 3) << 4 | gr[1] >> 4;
                relay = (canal0 & mask) != 0 ? (byte)0 : (canal1 & mask) != 0 ? (byte)1 : (byte)0xFF;
            }
            if (relay != 0xFF && _relays[relay][0] != 0) Activate(relay);
            Log(EvRadioOk, id, ch, relay);
            return Ack();
        }

        int RelayCount => _gen[1] == 1 ? 4 : 2;   // MASTER drives 4 relays, otherwise 2

        void Activate(int r)
        {
            var c = _relays[r];
            if (c[2] == 2) { _relayLatched[r] = !_relayLatched[r]; return; }                   // BISTABLE
            var t = c[2] == 1 ? new TimeSpan(c[3], c[4], c[5]) : TimeSpan.Zero;                 // TEMPORISE, MONOSTABLE
            _relayUntil[r] = DateTime.Now + (t > TimeSpan.Zero ? t : TimeSpan.FromSeconds(1));
        }

        // bit0 relay on; bits 1..4 (VAL, BP, D0, D1) are active at 0: idle inputs read 1.
        byte IoStatus(int r) => (byte)(0x1E | (_relayLatched[r] || DateTime.Now < _relayUntil[r] ? 1 : 0));

        void Log(byte type, uint id, byte channel, byte relay)
        {
            uint t = (uint)((DateTime.Now.AddTicks(_clockOffset) - new DateTime(1970, 1, 1)).Ticks / TimeSpan.TicksPerSecond);
            _events.Add(B(0, type, (byte)(channel << 4), (byte)(id >> 16), (byte)(id >> 8), (byte)id, relay, 0,
                (byte)(t >> 24), (byte)(t >> 16), (byte)(t >> 8), (byte)t));
            if (_events.Count > MaxEvents) _events.RemoveAt(0);
            Changed();
        }

        static DateTime EventDate(byte[] e) => new DateTime(1970, 1, 1).AddSeconds(U32(e, 8));

        byte[] UserReply(byte status, int idx) => Cat(B(status, (byte)(idx >> 8), (byte)idx), _users[idx]);
        static uint UserId(byte[] u, int at = 0) => (uint)(u[at] << 16 | u[at + 1] << 8 | u[at + 2]);
        int FindUser(uint id) => _users.FindIndex(u => UserId(u) == id);
        void AddUser(byte[] u)
        {
            int at = _users.FindIndex(x => UserId(x) > UserId(u));
            _users.Insert(at < 0 ? _users.Count : at, u);
        }

        // USER record: id(3) codeCopie recyclant 0 0 0 rolling(2) validity(2) group(2) n nom p prenom.
        static bool ValidUser(byte[] u, int o) =>
            u.Length - o >= 16 && u[o + 14] <= 20 && u.Length - o >= 16 + u[o + 14] && u[o + 15 + u[o + 14]] <= 20 && u.Length - o == 16 + u[o + 14] + u[o + 15 + u[o + 14]];

        // Session block: L login P pwd CONF1(4) CONF2(4).
        static bool ValidSession(byte[] s, int o) =>
            s.Length - o >= 2 && s[o] >= 1 && s[o] <= 20 && s.Length - o > 1 + s[o] && s[o + 1 + s[o]] >= 1 && s[o + 1 + s[o]] <= 20
            && s.Length - o == 2 + s[o] + s[o + 1 + s[o]] + 8;

        static string Ascii(byte[] b, int at, int n) => new string(b.Skip(at).Take(n).Select(x => (char)x).ToArray());
        static uint U32(byte[] b, int at) => (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
        static byte[] Str(string s) => Cat(B((byte)s.Length), Encoding.ASCII.GetBytes(s));

        // ---- factory contents and the memory file ----
        void Factory()
        {
            _gen = Cat(B(1, 0), Str("M2000BT"), B(0, 0, 0, 0, 0, 0, 0, 1));
            for (int i = 0; i < 4; i++) _relays[i] = B(1, 0, 0, 0, 0, 0, 0, 0);
            _sessions[0] = Cat(Str("ADMIN"), Str("ADMIN"), Enumerable.Repeat((byte)0xFF, 8));
            for (int i = 1; i < 6; i++) _sessions[i] = Cat(Str("USER" + i), Str("USER" + i), new byte[8]);
            _groups = new List<byte[]>();
            for (int i = 0; i < 8; i++) { var t = new byte[144]; t[0] = 0x40; _slots[i] = Cat(t, Str("PLAGE " + (i + 1))); }
            for (int k = 0; k < 2; k++)
            {
                _days[k] = new List<byte[]>();
                _periods[k] = Enumerable.Range(0, 5).SelectMany(_ => B(0, 1, 1, 0, 1, 1, 0)).ToArray();
            }
            _users = new List<byte[]>();
            _events = new List<byte[]>();
            _clockOffset = 0;
            _badge = null;
            Array.Clear(_relayUntil, 0, 4); Array.Clear(_relayLatched, 0, 4);
        }

        void Save()
        {
            if (_file == null) return;
            var sb = new StringBuilder("M2000BT-central 1\n");
            void Put(string key, byte[] v) => sb.Append(key).Append(' ').Append(BitConverter.ToString(v).Replace("-", "")).Append('\n');
            Put("gen", _gen);
            foreach (var r in _relays) Put("relay", r);
            foreach (var s in _sessions) Put("session", s);
            foreach (var g in _groups) Put("group", g);
            foreach (var s in _slots) Put("slot", s);
            for (int k = 0; k < 2; k++) { foreach (var x in _days[k]) Put("day" + k, x); Put("period" + k, _periods[k]); }
            foreach (var u in _users) Put("user", u);
            foreach (var e in _events) Put("event", e);
            sb.Append("clock ").Append(_clockOffset).Append('\n');
            try { File.WriteAllText(_file, sb.ToString()); }
            catch (Exception e) { Console.Error.WriteLine("M2000BT central stand-in: cannot write " + _file + ": " + e.Message); }
        }

        bool Load()
        {
            if (_file == null || !File.Exists(_file)) return false;
            try
            {
                var lines = File.ReadAllLines(_file);
                if (lines.Length == 0 || lines[0] != "M2000BT-central 1") throw new InvalidDataException("not a central memory file");
                Factory();
                var rel = new List<byte[]>(); var ses = new List<byte[]>(); var slo = new List<byte[]>();
                foreach (var line in lines.Skip(1).Where(l => l.Length > 0))
                {
                    int sp = line.IndexOf(' ');
                    string key = line.Substring(0, sp), v = line.Substring(sp + 1);
                    if (key == "clock") { _clockOffset = long.Parse(v); continue; }
                    var b = Enumerable.Range(0, v.Length / 2).Select(i => Convert.ToByte(v.Substring(2 * i, 2), 16)).ToArray();
                    switch (key)
                    {
                        case "gen": _gen = b; break;
                        case "relay": rel.Add(b); break;
                        case "session": ses.Add(b); break;
                        case "group": _groups.Add(b); break;
                        case "slot": slo.Add(b); break;
                        case "day0": _days[0].Add(b); break;
                        case "day1": _days[1].Add(b); break;
                        case "period0": _periods[0] = b; break;
                        case "period1": _periods[1] = b; break;
                        case "user": _users.Add(b); break;
                        case "event": _events.Add(b); break;
                    }
                }
                if (rel.Count != 4 || ses.Count != 6 || slo.Count != 8) throw new InvalidDataException("incomplete central memory");
                _relays = rel.ToArray(); _sessions = ses.ToArray(); _slots = slo.ToArray();
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("M2000BT central stand-in: " + _file + " unreadable (" + e.Message + "), factory contents used");
                return false;
            }
        }
    }
}
