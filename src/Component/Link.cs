/*
 * The ground station's side of the link to a UAV. A CommAdapter carries frames over TCP to the
 * address in its settings; TPLink sends one command frame and reads one response frame at a time:
 * [u16 length][command or response code][payload], little-endian. Objects, missions and logs are
 * read and written through it.
 */
using System.Collections.ObjectModel;
using System.Net.Sockets;
using Component.Comm;
using Component.Mission;
using Component.TPLink;
using Component.UObject;
using Newtonsoft.Json;
using Link = Component.TPLink.TPLink;

namespace Component.Comm
{
    public class AdapterBase
    {
        /// <summary>
        /// Holds the adapters that have a live connection: CommAdapter adds itself after connecting
        /// and removes itself in Close. Every access locks the list.
        /// </summary>
        static readonly List<AdapterBase> _opened = new();

        protected static void Opened(AdapterBase adapter)
        {
            lock (_opened)
                _opened.Add(adapter);
        }

        public virtual void Close()
        {
            lock (_opened)
                _opened.Remove(this);
        }

        /// <summary>Closes every open adapter.</summary>
        public static void Clear()
        {
            AdapterBase[] opened;
            // The list is copied under the lock and closed outside it, because each Close removes
            // itself from _opened and would change the list while it is being enumerated.
            lock (_opened)
                opened = _opened.ToArray();
            foreach (var adapter in opened)
                adapter.Close();
        }
    }

    /// <summary>A TCP link to the UAV at Host:Port (settings).</summary>
    public class CommAdapter : AdapterBase
    {
        /// <summary>
        /// Null while not connected. The first Transact connects and stores the client, and Close
        /// disposes and clears it, so the next Transact after a Close opens a new connection.
        /// </summary>
        TcpClient _client;

        public string Name { get; set; }
        public string Host { get; set; } = "localhost";
        public int Port { get; set; }

        public async Task<byte[]> Transact(byte[] frame)
        {
            if (_client is null)
            {
                var client = new TcpClient();
                // The client is stored only after ConnectAsync succeeds, so a refused connection
                // throws with _client still null, and TPLink.Request turns that into noLink.
                await client.ConnectAsync(Host, Port);
                _client = client;
                Opened(this);
            }
            var stream = _client.GetStream();
            // Transact takes no lock itself; TPLink.Request holds its semaphore around each call,
            // so one frame is written and its response read before the next frame goes out.
            await stream.WriteAsync(frame);
            var head = new byte[2];
            await stream.ReadExactlyAsync(head);
            // The 2-byte length counts the body that follows, whose first byte is the response
            // code. ReadExactlyAsync throws EndOfStreamException, an IOException, if the UAV
            // closes before the frame is complete.
            var body = new byte[BitConverter.ToUInt16(head)];
            await stream.ReadExactlyAsync(body);
            return body;
        }

        public override void Close()
        {
            _client?.Dispose();
            _client = null;
            base.Close();
        }
    }
}

namespace Component.TPLink
{
    /// <summary>
    /// The byte value is the first byte of a response body; noLink is also produced locally by
    /// Request when the link fails.
    /// </summary>
    public enum RspCode : byte
    {
        ok,
        fail,
        notFound,
        refused,
        noLink,
    }

    /// <summary>
    /// Each value is the command byte on the wire, Hello being 1 and LogRead 14, so inserting or
    /// reordering members changes the protocol.
    /// </summary>
    public enum TPCmd : byte
    {
        Hello = 1,
        LinkVer,
        Authorize,
        ObjMeta,
        ObjQuery,
        ObjConfig,
        MisQuery,
        MisItem,
        MisSetup,
        MisDelete,
        MisAdd,
        MisActivate,
        LogList,
        LogRead,
    }

    public class TPLink(CommAdapter adapter)
    {
        /// <summary>
        /// The semaphore belongs to this instance, so only requests through the same TPLink wait
        /// for each other.
        /// </summary>
        readonly SemaphoreSlim _lock = new(1, 1);

        public CommAdapter Adapter { get; } = adapter;
        /// <summary>
        /// UavId and _devType are set only by a successful Handshaking: before it they hold 0 and
        /// Copter, and after a failed one they keep their previous values.
        /// </summary>
        public uint UavId { get; private set; }
        UDevType _devType;

        /// <summary>One command and its response; noLink when the adapter cannot reach the UAV.</summary>
        public async Task<(RspCode Rsp, BinaryReader Data)> Request(TPCmd cmd, Action<BinaryWriter> payload = null)
        {
            // A placeholder length goes first, then the command byte and the payload. For example,
            // Hello without a payload makes a 3-byte frame whose length field is 1; Authorize with
            // a 4-byte code gets length 5.
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write((ushort)0);
            w.Write((byte)cmd);
            payload?.Invoke(w);
            ms.Position = 0;
            // Rewinding to 0 makes this Write overwrite the placeholder; the length excludes its
            // own two bytes.
            w.Write((ushort)(ms.Length - 2));
            await _lock.WaitAsync();
            try
            {
                var rsp = await Adapter.Transact(ms.ToArray());
                // The reader covers only the body after the response code, so its
                // BaseStream.Length equals the payload length, which UObjBase.Query1 uses to take
                // the whole payload.
                return ((RspCode)rsp[0], new BinaryReader(new MemoryStream(rsp, 1, rsp.Length - 1)));
            }
            catch (Exception e) when (e is IOException or SocketException)
            {
                // Closing drops the connection so the next Request reconnects. Data is null here,
                // so callers read it only after checking for ok.
                Adapter.Close();
                return (RspCode.noLink, null);
            }
            finally
            {
                // Released in finally so that a failed transaction cannot block later requests.
                _lock.Release();
            }
        }

        /// <summary>Greets the UAV and learns its device type and id.</summary>
        public async Task<RspCode> Handshaking()
        {
            // A successful Hello answers with the device type byte followed by the 32-bit id.
            var (rsp, data) = await Request(TPCmd.Hello);
            if (rsp == RspCode.ok)
            {
                _devType = (UDevType)data.ReadByte();
                UavId = data.ReadUInt32();
            }
            return rsp;
        }

        public async Task<uint> GetLinkVer()
        {
            var (rsp, data) = await Request(TPCmd.LinkVer);
            // 0 stands for any failure, which UAVMetaTool.UObjCountOf treats like a version below
            // 2.
            return rsp == RspCode.ok ? data.ReadUInt32() : 0;
        }

        /// <summary>
        /// Returns the value cached by the last successful Handshaking without asking the UAV.
        /// </summary>
        public UDevType GetUAVDevType() => _devType;

        public async Task<RspCode> UAVAuthorize(string hexStr)
        {
            // FormatException is thrown before anything is sent unless the string holds an even
            // number of hex digits; for example, "0A1B" gives two bytes. They are written without
            // a count, so the frame length bounds them.
            var code = Convert.FromHexString(hexStr);
            return (await Request(TPCmd.Authorize, w => w.Write(code))).Rsp;
        }
    }
}

namespace Component.UObject
{
    public enum UDevType : byte
    {
        Copter,
        Plane,
        VTOL,
    }

    public enum UObjType : byte
    {
        Status,
        Home,
        Battery,
        Camera,
        Gimbal,
        Param,
        Fence,
        Rtk,
    }

    public static class UObjUuid
    {
        /// <summary>
        /// The type sits in bits 16 to 23 of the UUID: Home (1) gives 65536, and UObjType shifts
        /// back and ignores the low 16 bits.
        /// </summary>
        public static uint Of(Component.UObject.UObjType type) => (uint)type << 16;

        public static Component.UObject.UObjType UObjType(this uint uuid) => (Component.UObject.UObjType)(uuid >> 16);
    }

    /// <summary>An object the UAV lists: its UUID carries the object type.</summary>
    public record UObjMeta(uint UUID);

    /// <summary>One object of the UAV: its type and its raw buffer.</summary>
    public class UObjBase(UObjType type, Link link)
    {
        public UObjType Type { get; } = type;
        public Link Link { get; set; } = link;
        public byte[] Buff { get; set; } = [];
        public int Length => Buff.Length;

        public byte[] ToBuffer() => Buff;

        /// <summary>
        /// Sends the type byte and, on ok, stores the whole payload as Buff; any other response
        /// returns false and leaves Buff unchanged.
        /// </summary>
        public async Task<bool> Query1()
        {
            var (rsp, data) = await Link.Request(TPCmd.ObjQuery, w => w.Write((byte)Type));
            if (rsp != RspCode.ok)
                return false;
            Buff = data.ReadBytes((int)data.BaseStream.Length);
            return true;
        }

        /// <summary>
        /// Sends the type byte followed by the raw buffer; the response code is discarded.
        /// </summary>
        public async Task Config()
        {
            await Link.Request(TPCmd.ObjConfig, w => { w.Write((byte)Type); w.Write(Buff); });
        }
    }

    public static class UObjAdmin
    {
        /// <summary>The link of the last query, on which objects built from buffers are configured.</summary>
        public static Link Link { get; private set; }

        public static async Task<UObjBase> InstQueryBase1(UObjType type, Link link)
        {
            // Link is set before the query, so it is remembered even when the query fails and null
            // is returned.
            Link = link;
            var uObj = new UObjBase(type, link);
            return await uObj.Query1() ? uObj : null;
        }

        public static Task<UObjBase> InstQuery(Link link, UObjMeta meta) => InstQueryBase1(meta.UUID.UObjType(), link);

        /// <summary>
        /// Uses the link of the last InstQueryBase1, which is null until one has run; a null buffer
        /// gives null.
        /// </summary>
        public static UObjBase InstBy(UObjType type, byte[] buff) => buff is null ? null : new UObjBase(type, Link) { Buff = buff };
    }

    /// <summary>
    /// With link version 2 or above, all 8 object types count; below it, the count is the value of
    /// Fence, 6, covering Status to Param.
    /// </summary>
    public static class UAVMetaTool
    {
        /// <summary>Link version 2 added the fence and RTK objects.</summary>
        public static int UObjCountOf(UDevType devType, uint linkVer) => linkVer >= 2 ? Enum.GetValues<UObjType>().Length : (int)UObjType.Fence;
    }
}

namespace Component.Mission
{
    public enum FlyCmd : byte
    {
        TAKEOFF,
        WP,
        TRANSITION,
        LAND,
        RTL,
    }

    /// <summary>One mission command: WP, LAND and TAKEOFF carry a position and altitude.</summary>
    public record FlyCmdItem(FlyCmd Cmd, double Lng, double Lat, float Alt)
    {
        /// <summary>
        /// Writes 21 bytes: the command byte, Lng and Lat as doubles, and Alt as a float. Read
        /// takes them back in the same order, so the two must change together.
        /// </summary>
        public void Write(BinaryWriter w)
        {
            w.Write((byte)Cmd);
            w.Write(Lng);
            w.Write(Lat);
            w.Write(Alt);
        }

        public static FlyCmdItem Read(BinaryReader r) => new((FlyCmd)r.ReadByte(), r.ReadDouble(), r.ReadDouble(), r.ReadSingle());
    }

    public class MissionBase(byte id, ushort count)
    {
        public byte Id { get; } = id;
        public ushort Count { get; } = count;
        public List<FlyCmdItem> ItemList { get; } = new();
    }

    public class FlyMission
    {
        /// <summary>
        /// The number of mission slots; UAVItem.Missions has this many entries.
        /// </summary>
        public const byte MAX = 4;

        public async Task<MissionBase> Query(Link link, byte misId)
        {
            var (rsp, data) = await link.Request(TPCmd.MisQuery, w => w.Write(misId));
            // A failed query, a lost link included, yields a mission with Count 0, just like an
            // empty slot.
            return new MissionBase(misId, rsp == RspCode.ok ? data.ReadUInt16() : (ushort)0);
        }

        public static async Task<object> QueryItem(Link link, byte misId, ushort index)
        {
            var (rsp, data) = await link.Request(TPCmd.MisItem, w => { w.Write(misId); w.Write(index); });
            // The result is typed as object: a FlyCmdItem on ok, null otherwise.
            return rsp == RspCode.ok ? FlyCmdItem.Read(data) : null;
        }

        /// <summary>Makes the slot the one that later items are written to; mode 1 replaces its items.</summary>
        public Task Setup(Link link, byte misId, byte mode) => link.Request(TPCmd.MisSetup, w => { w.Write(misId); w.Write(mode); });

        /// <summary>Deletes the items of the slot from item number no (counted from 1) on.</summary>
        public Task DeleteItem(Link link, ushort no) => link.Request(TPCmd.MisDelete, w => w.Write(no));

        public Task<RspCode> AddItem(Link link, FlyCmdItem item) => link.Request(TPCmd.MisAdd, item.Write).ContinueWith(t => t.Result.Rsp);

        public Task Activate(Link link, byte misId) => link.Request(TPCmd.MisActivate, w => w.Write(misId));
    }

    /// <summary>
    /// Compiles a mission text file, one command a line: "TAKEOFF lng, lat, alt", "WP lng, lat,
    /// alt", "TRANSITION", "LAND lng, lat, alt" or "RTL"; blank lines and lines from '#' are
    /// skipped.
    /// </summary>
    public class FlyCompiler(FlyMission mission)
    {
        /// <summary>
        /// The line must not be blank, as CompileFile ensures, since parts[0] is read unchecked.
        /// For example, "WP 116.3, 39.9, 50" splits into "WP" and "116.3, 39.9, 50", giving
        /// FlyCmdItem(WP, 116.3, 39.9, 50).
        /// </summary>
        public static FlyCmdItem CompileLine(string line)
        {
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // The name match is case-sensitive, so "wp" is rejected.
            if (!Enum.TryParse(parts[0], out FlyCmd cmd))
                return null;
            var args = parts.Length > 1 ? parts[1].Split(',', StringSplitOptions.TrimEntries) : [];
            // Parsing uses the invariant culture, so the decimal separator is '.'; an argument
            // that fails to parse becomes NaN, which rejects the line.
            var nums = args.Select(a => double.TryParse(a, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : double.NaN).ToArray();
            bool positioned = cmd is FlyCmd.TAKEOFF or FlyCmd.WP or FlyCmd.LAND;
            // Positioned commands need exactly three numbers and TRANSITION and RTL none, so "RTL
            // 5" and "WP 1, 2" both give null.
            if (nums.Any(double.IsNaN) || nums.Length != (positioned ? 3 : 0))
                return null;
            // The first number is the longitude and the second the latitude; commands without a
            // position get zeros.
            return positioned ? new FlyCmdItem(cmd, nums[0], nums[1], (float)nums[2]) : new FlyCmdItem(cmd, 0, 0, 0);
        }

        public async Task<bool> CompileFile(Link link, string fn)
        {
            if (!File.Exists(fn))
                return false;
            // Every line is compiled before anything is sent, so a single bad line sends nothing.
            // No Setup is sent here, so the slot must be chosen beforehand.
            var items = new List<FlyCmdItem>();
            foreach (var raw in await File.ReadAllLinesAsync(fn))
            {
                // Everything from the first '#' is dropped, so "WP 1, 2, 3 # climb" compiles as
                // "WP 1, 2, 3".
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0)
                    continue;
                if (CompileLine(line) is not FlyCmdItem item)
                    return false;
                items.Add(item);
            }
            // Items go out in file order; the first non-ok response stops the loop, with the
            // earlier items already on the UAV.
            foreach (var item in items)
            {
                if (await mission.AddItem(link, item) != RspCode.ok)
                    return false;
            }
            // A file holding only blanks and comments returns false.
            return items.Count > 0;
        }
    }
}

namespace Component.Log
{
    public enum LogType : byte
    {
        Pos,
        Reduced,
    }

    public class LogMeta
    {
        public uint GId { get; set; }
        public uint Count { get; set; }
        public LogType Type { get; set; }
    }

    public record LogEntryPos(uint Time, double Lat, double Lng, float Alt, float Yaw);

    public record LogEntryReduced(uint Time, double Lat, double Lng);

    public static class Logger
    {
        /// <summary>
        /// The answer is a 16-bit count followed by 8 bytes per log, the group id and the entry
        /// count, both 32-bit. A failed request gives an empty array, the same as no logs.
        /// </summary>
        public static async Task<LogMeta[]> ReadList(LogType type, Link link)
        {
            var (rsp, data) = await link.Request(TPCmd.LogList, w => w.Write((byte)type));
            if (rsp != RspCode.ok)
                return [];
            var metas = new LogMeta[data.ReadUInt16()];
            for (int i = 0; i < metas.Length; i++)
                metas[i] = new LogMeta { GId = data.ReadUInt32(), Count = data.ReadUInt32(), Type = type };
            return metas;
        }

        /// <summary>The entry at index of the log group, or null past its end.</summary>
        public static async Task<object?> Read(uint gid, uint index, Link link)
        {
            // Null is returned for any response other than ok, a lost link included.
            var (rsp, r) = await link.Request(TPCmd.LogRead, w => { w.Write(gid); w.Write(index); });
            if (rsp != RspCode.ok)
                return null;
            // The first byte picks the layout: Pos entries carry time, lat, lng, alt and yaw (28
            // bytes), and any other type carries time, lat and lng (20 bytes).
            return (LogType)r.ReadByte() == LogType.Pos
                ? new LogEntryPos(r.ReadUInt32(), r.ReadDouble(), r.ReadDouble(), r.ReadSingle(), r.ReadSingle())
                : new LogEntryReduced(r.ReadUInt32(), r.ReadDouble(), r.ReadDouble());
        }
    }
}

namespace Component.UAV
{
    using Component.GIS;
    using Component.Mission;

    public interface IMonNotify
    {
        void Notify(string msg, int percent);
    }

    public class SimpleStatus
    {
        public AbsPos HomeLoc { get; set; }
    }

    public class UAVModelState
    {
        public SimpleStatus SimpleStatus { get; } = new();
    }

    public class UObjAdvisor
    {
        public List<UObjMeta> Items { get; } = new();
    }

    public class UAVItem(string name, int id, CommAdapter adapter)
    {
        readonly List<UObjBase> _objs = new();

        public string Name { get; } = name;
        public int Id { get; } = id;
        public CommAdapter Adapter { get; } = adapter;
        public bool IsReady { get; set; }
        /// <summary>
        /// The same object as TPLink, typed as object.
        /// </summary>
        public object Link => TPLink;
        public Link TPLink { get; private set; }
        public UAVModelState Model { get; } = new();
        public UObjAdvisor Advisor { get; } = new();
        public IReadOnlyList<UObjBase> Objects => _objs;
        /// <summary>The mission slots as last read by UAVAdmin.ReadMission.</summary>
        public MissionBase[] Missions { get; } = new MissionBase[FlyMission.MAX];

        /// <summary>
        /// Each call makes a new TPLink with its own semaphore and no handshake data. TPLink is
        /// null until the first call, so Connect must precede QueryObjMetaList.
        /// </summary>
        public Link Connect() => TPLink = new Link(Adapter);

        public void DisConnect()
        {
            // Only the connection is closed; TPLink stays, and its next request reconnects through
            // the adapter.
            Adapter.Close();
            IsReady = false;
        }

        /// <summary>The objects the UAV lists, not yet queried; null when the UAV does not answer.</summary>
        public async Task<ReadOnlyCollection<UObjBase>> QueryObjMetaList()
        {
            // The answer is a count byte followed by one type byte per object.
            var (rsp, data) = await TPLink.Request(TPCmd.ObjMeta);
            if (rsp != RspCode.ok)
                return null;
            // Advisor is rebuilt, but _objs is not cleared: each listed type replaces the object
            // of that type, and types no longer listed stay.
            Advisor.Items.Clear();
            int count = data.ReadByte();
            for (int i = 0; i < count; i++)
            {
                var type = (UObjType)data.ReadByte();
                Advisor.Items.Add(new UObjMeta(UObjUuid.Of(type)));
                // New objects have an empty Buff until Query1 fills it.
                UObjAdd(new UObjBase(type, TPLink));
            }
            // AsReadOnly wraps _objs itself, so later UObjAdd calls show through the returned
            // view.
            return _objs.AsReadOnly();
        }

        public void UObjAdd(UObjBase uObj)
        {
            // There is at most one object per type, and the newcomer goes to the end.
            _objs.RemoveAll(o => o.Type == uObj.Type);
            _objs.Add(uObj);
        }

        /// <summary>Reads the model from the objects: the home object holds lat, lng and alt as doubles.</summary>
        public void ReloadAll()
        {
            // The home object needs at least 24 bytes, with lat at offset 0, lng at 8 and alt at
            // 16; a shorter or missing one leaves HomeLoc as it was.
            if (_objs.FirstOrDefault(o => o.Type == UObjType.Home && o.Length >= 24) is UObjBase home)
                Model.SimpleStatus.HomeLoc = new AbsPos(BitConverter.ToDouble(home.Buff, 0), BitConverter.ToDouble(home.Buff, 8), BitConverter.ToDouble(home.Buff, 16));
        }
    }

    public class Objects
    {
        public uint Uuid { get; set; }
        public uint Length { get; set; }
        public byte[] Buff { get; set; }
    }

    public class Settings
    {
        public uint Uid { get; set; }
        public uint ObjCount { get; set; }
        public Objects[] Array { get; set; }
    }

    public static class JsonTool
    {
        /// <summary>
        /// Newtonsoft serialises on the thread pool with indentation, so the calling thread is not
        /// held while the text is built.
        /// </summary>
        public static Task<string> SerializeAsync<T>(T obj) => Task.Run(() => JsonConvert.SerializeObject(obj, Formatting.Indented));

        public static Task<T> DeserializeAsync<T>(string text) => Task.Run(() => JsonConvert.DeserializeObject<T>(text));
    }
}
