// A stand-in for the serial card reader/writer and fingerprint sensor (hardware, not available
// here). It serves a pseudo-terminal, answers the text lines of the card protocol and the binary
// packets of the fingerprint protocol, and holds the card on the reader and the sensor's slots.
// Run by hand, it puts a factory card on the reader, prints its port and waits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace SerialDevice
{
    public enum CardState
    {
        Factory,
        Ndef,
        Protected
    }

    /// <summary>
    /// The card on the reader: its number, state, text and password.
    /// </summary>
    public class Card
    {
        public int Number { get; set; }

        public CardState State { get; set; }

        public string Text { get; set; }

        public ulong Password { get; set; }
    }

    public class VirtualDevice : IDisposable
    {
        private const int ORdWr = 2;
        private const int ONoCtty = 0x100;
        private const short PollIn = 1;

        private const string Success = "R_T";
        private const string Failure = "R_F";

        private const byte Ok = 0x00;
        private const byte Failed = 0x01;
        private const byte NoFinger = 0x02;

        // Take-image polls after which the simulated finger goes on or comes off.
        private const int FingerPolls = 3;

        // Four data packets of 128 bytes: 4 x (9 + 128 + 2) = 556 bytes on the wire.
        private const int TemplateLength = 512;
        private const int DataPacketLength = 128;

        private readonly int master;
        private readonly Thread thread;
        private readonly List<byte> received = new List<byte>();
        private readonly byte[][] slots = new byte[3][];
        private volatile bool stopping;

        private ulong? password;
        private bool fingerOn;
        private int polls;
        private int touches;
        private byte[] image;
        private byte[] model;

        public VirtualDevice()
        {
            master = posix_openpt(ORdWr | ONoCtty);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            {
                throw new InvalidOperationException("No pseudo-terminal: " + Marshal.GetLastWin32Error());
            }

            PortName = Marshal.PtrToStringAnsi(ptsname(master));
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// The slave side of the pseudo-terminal, e.g. /dev/pts/3.
        /// </summary>
        public string PortName { get; }

        /// <summary>
        /// The card on the reader, null when there is none.
        /// </summary>
        public Card Card { get; set; }

        /// <summary>
        /// The sensor's password, 0 unless set.
        /// </summary>
        public uint SensorPassword { get; set; }

        /// <summary>
        /// The 556 bytes sent by the last template upload.
        /// </summary>
        public byte[] Template { get; private set; }

        public static void Main()
        {
            using (var device = new VirtualDevice())
            {
                device.Card = new Card { Number = 0x1A2B3C };
                Console.WriteLine(device.PortName);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            stopping = true;
            thread.Join();
            close(master);
        }

        private void Run()
        {
            var buffer = new byte[4096];
            while (!stopping)
            {
                var pollFd = new PollFd { Fd = master, Events = PollIn };
                if (poll(ref pollFd, (UIntPtr)1, 100) > 0)
                {
                    int count = (int)read(master, buffer, (IntPtr)buffer.Length);
                    if (count <= 0)
                    {
                        // No one holds the port open: what was left belongs to no one.
                        received.Clear();
                        Thread.Sleep(50);
                        continue;
                    }
                    received.AddRange(new ArraySegment<byte>(buffer, 0, count));
                    Process();
                }
            }
        }

        private void Process()
        {
            while (received.Count > 0)
            {
                if (received[0] == 0xEF)
                {
                    int length = received.Count < 9 ? int.MaxValue : 9 + (received[7] << 8 | received[8]);
                    if (received.Count < length)
                    {
                        return;
                    }
                    byte[] packet = received.GetRange(0, length).ToArray();
                    received.RemoveRange(0, length);
                    Send(AnswerPacket(packet));
                }
                else
                {
                    int end = received.IndexOf((byte)'\n');
                    if (end < 0)
                    {
                        return;
                    }
                    string line = Encoding.ASCII.GetString(received.GetRange(0, end).ToArray()).TrimEnd('\r');
                    received.RemoveRange(0, end + 1);
                    Send(Encoding.ASCII.GetBytes(AnswerLine(line)));
                }
            }
        }

        private void Send(byte[] reply)
        {
            // One write per reply, so the reader finds it whole.
            write(master, reply, (IntPtr)reply.Length);
        }

        #region Card protocol

        private string AnswerLine(string line)
        {
            Card card = Card;
            switch (line)
            {
                case "C_PING":
                    return "R_HELLO";
                case "C_RFID":
                    return card == null ? Failure : "R_TD_03" + card.Number.ToString("X6");
                case "C_GFRM":
                    return card == null ? "R_UNKN"
                        : card.State == CardState.Factory ? "R_FACT"
                        : card.State == CardState.Ndef ? "R_NDEF" : "R_PROT";
                case "C_FRND":
                    if (card == null || card.State == CardState.Protected)
                    {
                        return Failure;
                    }
                    card.State = CardState.Ndef;
                    return Success;
                case "C_ENCR":
                    if (card == null || card.State != CardState.Ndef || password == null)
                    {
                        return Failure;
                    }
                    card.State = CardState.Protected;
                    card.Password = password.Value;
                    return Success;
                case "C_DECR":
                    if (card == null || card.State != CardState.Protected || password != card.Password)
                    {
                        return Failure;
                    }
                    card.State = CardState.Ndef;
                    return Success;
            }

            if (line.StartsWith("C_SPWDD_", StringComparison.Ordinal))
            {
                return SetPassword(line.Substring(8));
            }
            if (line.StartsWith("C_WRCDD_", StringComparison.Ordinal))
            {
                return WriteText(card, line.Substring(8));
            }
            return Failure;
        }

        /// <summary>
        /// text: byte count (2 decimal digits), the password's bytes (2 hex digits each), their XOR
        /// (2 hex digits).
        /// </summary>
        private string SetPassword(string text)
        {
            if (text.Length < 4 || !int.TryParse(text.Substring(0, 2), NumberStyles.None, null, out int count)
                || text.Length != 2 * count + 4
                || !ulong.TryParse(text.Substring(2, 2 * count), NumberStyles.AllowHexSpecifier, null, out ulong value)
                || !byte.TryParse(text.Substring(text.Length - 2), NumberStyles.AllowHexSpecifier, null, out byte xor))
            {
                return Failure;
            }

            byte sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum ^= (byte)(value >> (8 * i));
            }
            if (sum != xor)
            {
                return Failure;
            }
            password = value;
            return Success;
        }

        /// <summary>
        /// text: length (2 hex digits), the bytes (2 hex digits each), their XOR (2 hex digits).
        /// </summary>
        private string WriteText(Card card, string text)
        {
            if (text.Length < 4 || !int.TryParse(text.Substring(0, 2), NumberStyles.AllowHexSpecifier, null, out int length)
                || text.Length != 2 * length + 4)
            {
                return Failure;
            }

            var bytes = new byte[length + 1];
            for (int i = 0; i <= length; i++)
            {
                if (!byte.TryParse(text.Substring(2 + 2 * i, 2), NumberStyles.AllowHexSpecifier, null, out bytes[i]))
                {
                    return Failure;
                }
            }

            var written = new StringBuilder();
            byte xor = 0;
            for (int i = 0; i < length; i++)
            {
                xor ^= bytes[i];
                written.Append((char)bytes[i]);
            }
            if (xor != bytes[length] || card == null || card.State != CardState.Ndef)
            {
                return Failure;
            }

            card.Text = written.ToString();
            return Success;
        }

        #endregion Card protocol

        #region Fingerprint protocol

        /// <summary>
        /// packet: EF 01, FF FF FF FF, identifier 01, length (hi lo, command + data + 2), command,
        /// data, sum of identifier to data (hi lo). The answer is a 12-byte ack with one code.
        /// </summary>
        private byte[] AnswerPacket(byte[] packet)
        {
            int sum = 0;
            for (int i = 6; i < packet.Length - 2; i++)
            {
                sum += packet[i];
            }
            if (packet.Length < 12 || (sum & 0xFFFF) != (packet[packet.Length - 2] << 8 | packet[packet.Length - 1]))
            {
                return Packet(0x07, new[] { Failed });
            }

            var data = new byte[packet.Length - 11];
            Array.Copy(packet, 9, data, 0, data.Length);
            byte code = Execute(data);

            var reply = new List<byte>(Packet(0x07, new[] { code }));
            if (data[0] == 0x08 && code == Ok)
            {
                for (int offset = 0; offset < TemplateLength; offset += DataPacketLength)
                {
                    var part = new byte[DataPacketLength];
                    Array.Copy(model, offset, part, 0, DataPacketLength);
                    // 02 for a data packet, 08 for the last one.
                    reply.AddRange(Packet(offset + DataPacketLength < TemplateLength ? (byte)0x02 : (byte)0x08, part));
                }
                Template = reply.GetRange(12, reply.Count - 12).ToArray();
            }
            return reply.ToArray();
        }

        private byte Execute(byte[] data)
        {
            switch (data[0])
            {
                case 0x13:
                    // Verify password: four bytes, high byte first.
                    return data.Length == 5 && (uint)(data[1] << 24 | data[2] << 16 | data[3] << 8 | data[4]) == SensorPassword ? Ok : Failed;
                case 0x01:
                    return TakeImage();
                case 0x02:
                    if (data.Length != 2 || data[1] < 1 || data[1] > 2 || image == null)
                    {
                        return Failed;
                    }
                    slots[data[1]] = image;
                    return Ok;
                case 0x05:
                    if (slots[1] == null || slots[2] == null)
                    {
                        return Failed;
                    }
                    model = new byte[TemplateLength];
                    for (int i = 0; i < TemplateLength; i++)
                    {
                        model[i] = (byte)(slots[1][i] + slots[2][i]);
                    }
                    return Ok;
                case 0x08:
                    return data.Length == 2 && data[1] >= 1 && data[1] <= 2 && model != null ? Ok : Failed;
            }
            return Failed;
        }

        private byte TakeImage()
        {
            // Unlike a real sensor, where this follows an actual finger, the finger here goes on
            // and off by itself every third take-image poll. From the start, polls 1 and 2 answer
            // no finger, poll 3 puts the finger on and answers Ok, polls 4 and 5 answer Ok, and
            // poll 6 lifts it again.
            polls++;
            if (polls == FingerPolls)
            {
                polls = 0;
                fingerOn = !fingerOn;
                if (fingerOn)
                {
                    touches++;
                }
            }
            if (!fingerOn)
            {
                return NoFinger;
            }

            // The image is a fixed pattern built from the touch count, not a scan. Each touch
            // therefore gives new bytes: touch 1 gives 31, 32, 33 and so on, and touch 2 starts at
            // 62.
            image = new byte[TemplateLength];
            for (int i = 0; i < TemplateLength; i++)
            {
                image[i] = (byte)(touches * 31 + i);
            }
            return Ok;
        }

        /// <summary>
        /// EF 01, FF FF FF FF, identifier, length (content + 2, hi lo), content, sum (hi lo).
        /// </summary>
        private static byte[] Packet(byte identifier, byte[] content)
        {
            int length = content.Length + 2;
            var packet = new List<byte> { 0xEF, 0x01, 0xFF, 0xFF, 0xFF, 0xFF, identifier, (byte)(length >> 8), (byte)length };
            int sum = identifier + (length >> 8) + (length & 0xFF);
            foreach (byte b in content)
            {
                packet.Add(b);
                sum += b;
            }
            packet.Add((byte)(sum >> 8));
            packet.Add((byte)sum);
            return packet.ToArray();
        }

        #endregion Fingerprint protocol

        #region libc

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll(ref PollFd fd, UIntPtr count, int timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern int close(int fd);

        #endregion libc
    }
}
