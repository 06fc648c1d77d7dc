/*
 * Keeps the list of known UAVs and communication adapters, tracks the current and previous
 * selection, and runs each link activity against one UAV. Every activity takes an optional UAV,
 * falls back to the current one, and returns false or an empty array when PrepareLink finds none.
 * Connect handshakes over the TPLink returned by uav.Connect, marks the UAV ready and loads its
 * objects. The mission, setting, log and authorize calls read uav.Link as a TPLink rather than
 * opening a link themselves. DisConnect, also reached through DeInit, closes the link of the given
 * or current UAV.
 */
using System.Collections.ObjectModel;

using Component.Comm;
using Component.GIS;
using Component.Log;
using Component.Mission;
using Component.TPLink;
using Component.UAV;
using Component.UObject;

namespace HostShare.UAV;
public partial class UAVAdmin
{
    /// <summary>
    /// Holds the map markers; Connect replaces its Overlay with the home marker of the UAV it has
    /// just connected.
    /// </summary>
    public MarkAdmin Markers { get; set; } = new();
    public ReadOnlyCollection<CommAdapter> CommAdapters => _adapters.AsReadOnly();
    public UAVItem CurrUAV => _currUAV;
    public UAVItem PrevUAV => _prevUAV;
    public ReadOnlyCollection<UAVItem> Items => _items.AsReadOnly();

    #region scope

    /// <summary>
    /// Disconnects only the current UAV; other UAVs in Items keep their links.
    /// </summary>
    public void DeInit() => DisConnect();

    public void LoadSetting()
    {
        if (!File.Exists(SettingFile))
            return;
        var sets = Newtonsoft.Json.JsonConvert.DeserializeObject<UAVSettingFile>(File.ReadAllText(SettingFile));
        sets.Adapters.ForEach(Add);
        foreach (var uav in sets.UAVs)
            Add(new UAVItem(uav.Name, uav.Id, _adapters.First(a => a.Name == uav.Adapter)));
    }

    public void Add(CommAdapter ca) { _adapters.Add(ca); }
    /// <summary>
    /// Clears AdapterBase and the UAV list; _adapters, CurrUAV and PrevUAV are not reset.
    /// </summary>
    public void Clear() { AdapterBase.Clear(); _items.Clear(); }
    public void Add(UAVItem uav) => _items.Add(uav);
    /// <summary>
    /// Unlike the index and name overloads, this does not move the old selection into PrevUAV, and
    /// it accepts a UAV that is not in Items.
    /// </summary>
    public void Select(UAVItem uav) => _currUAV = uav;
    /// <summary>
    /// An out-of-range index returns null and leaves both selections unchanged.
    /// </summary>
    public UAVItem? Select(int index)
    {
        if (index >= 0 && index < _items.Count)
        {
            _prevUAV = _currUAV;
            _currUAV = _items[index];
            return _items[index];
        }
        return null;
    }
    /// <summary>
    /// Selects the first UAV whose Name matches exactly, case-sensitive; with no match it returns
    /// null and keeps the selection.
    /// </summary>
    public UAVItem? Select(string name)
    {
        UAVItem? uav = null;
        if (_items.FirstOrDefault(i => i.Name == name) is UAVItem item)
        {
            _prevUAV = _currUAV;
            _currUAV = uav = item;
        }
        return uav;
    }
    public UAVItem? Find(string name) => _items.FirstOrDefault(i => i.Name == name);
    #endregion

    #region activities
    /// <summary>
    /// Only resolves the target UAV and reports whether one exists; it opens nothing. Callers
    /// repeat the ??= fallback because this parameter is a local copy.
    /// </summary>
    public bool PrepareLink(UAVItem? uav = null)
    {
        uav ??= _currUAV;
        return uav is not null;
    }

    /// <summary>
    /// <para>Try to connect to the selected or given UAV, with up to three handshake attempts.</para>
    /// <para>If UAV and its TPLink pass the TPNet handshaking, set \c UAV.IsReady=true, query its objects and reload them.</para>
    /// </summary>
    public async Task<bool> Connect(IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        int errCount = 0;
        TPLink? tpLink = null;
        // Retries the whole connect and handshake up to three times; two failed handshakes
        // followed by an ok give true on the third pass.
        while (errCount < 3)
        {
            // With no UAV this leaves the loop at once and the method returns false.
            if (!PrepareLink(uav)) break;

            tpLink = uav.Connect();
            if ((await tpLink.Handshaking()) == RspCode.ok)
            {
                // IsReady is set before the object queries, so it stays true even when a later
                // query fails and the method returns false.
                uav.IsReady = true;
                if (await uav.QueryObjMetaList() is not ReadOnlyCollection<UObjBase> uObjs)
                    return false;

                foreach (var uObj in uObjs)
                {
                    // The first object query that fails stops the loop, so the remaining objects
                    // are not queried.
                    if (!await uObj.Query1())
                        return false;
                }

                // ReloadAll runs only after every object query succeeded.
                uav.ReloadAll();
                // The home location is read from the reloaded status, so this must follow
                // ReloadAll.
                Markers.Overlay = HomeMarker.Create(uav.Model.SimpleStatus.HomeLoc, uav.Id);
                return true;
            }
            else
                errCount++;
        }
        return false;
    }

    public async Task<bool> ReadMission(IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav)) return false;

        var tpLink = uav.Link as TPLink;
        var mission = new FlyMission();
        // Scans every mission slot from 0 to FlyMission.MAX minus 1 into uav.Missions; slots that
        // report no items are skipped.
        for (byte misId = 0; misId < FlyMission.MAX; misId++)
        {
            var mBase = uav.Missions[misId] = await mission.Query(tpLink, misId);
            if (mBase.Count == 0)
                continue;
            // Items are fetched one at a time by index; an index whose query gives no FlyCmdItem
            // is skipped rather than failing the read.
            for (ushort i = 0; i < mBase.Count; i++)
            {
                if (await FlyMission.QueryItem(tpLink, misId, i) is FlyCmdItem item)
                    mBase.ItemList.Add(item);
            }
        }
        return true;
    }

    public async Task<bool> WriteMission(string fn, byte misId, IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav)) return false;

        var tpLink = uav.Link as TPLink;
        var mission = new FlyMission();
        // The slot is set up and item 1 deleted before compiling. The mission is activated only
        // after CompileFile succeeds, so a failed compile returns false with the slot not
        // activated.
        await mission.Setup(tpLink, misId, 1);
        mission.DeleteItem(tpLink, 1);
        var compiler = new FlyCompiler(mission);
        if (!await compiler.CompileFile(tpLink, fn))
            return false;
        mission.Activate(tpLink, misId);
        return true;
    }

    public async Task<bool> ReadUObjMeta(IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav))
            return false;

        var tpLink = uav.Link as TPLink;
        uint linkVer = await tpLink!.GetLinkVer();
        var devType = tpLink.GetUAVDevType();
        // The number of object types depends on device type and link version, so the link version
        // must be read first.
        int uObjCount = UAVMetaTool.UObjCountOf(devType, linkVer);
        // Object types are tried as consecutive indices; types the UAV does not answer are
        // skipped.
        for (int objType = 0; objType < uObjCount; objType++)
        {
            if (await UObjAdmin.InstQueryBase1((UObjType)objType, tpLink) is UObjBase uObj)
                uav.UObjAdd(uObj);
        }
        return true;
    }

    public async Task<bool> ReadSetting(string fn, IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav)) return false;

        var tpLink = uav.Link as TPLink;
        uint linkVer = await tpLink!.GetLinkVer();
        var devType = tpLink.GetUAVDevType();
        int uObjCount = UAVMetaTool.UObjCountOf(devType, linkVer);
        // Sized by the object-type count and filled from the front; with 20 types and 15 answered
        // objects, ObjCount is 15 and slots 15 to 19 stay null in the saved JSON.
        var mArray = new Objects[uObjCount];
        int count = 0;
        // The UUIDs listed by uav.Advisor, not the type count, decide which objects are saved.
        foreach (var uuid in uav.Advisor.Items)
        {
            var uObj = await UObjAdmin.InstQuery(tpLink, uuid);
            if (uObj is not null)
            {
                mArray[count++] = new Objects { Uuid = uuid.UUID, Length = (uint)uObj.Length, Buff = uObj.ToBuffer() };
            }
        }

        var sets = new Settings { Uid = uav.TPLink.UavId, ObjCount = (uint)count, Array = mArray };
        string text = await JsonTool.SerializeAsync(sets);
        // Overwrites fn if it already exists.
        await File.WriteAllTextAsync(fn, text);
        return true;
    }

    public async Task<bool> WriteSetting(string fn, IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav))
            return false;

        // A missing file, or JSON that deserializes to null, returns false without touching the
        // UAV.
        if (!File.Exists(fn))
            return false;

        string text = await File.ReadAllTextAsync(fn);
        var sets = await JsonTool.DeserializeAsync<Settings>(text);
        if (sets is null)
            return false;

        var tpLink = uav.Link as TPLink;
        foreach (var obj in sets.Array.OfType<Objects>())
        {
            // Each saved object is rebuilt from its UUID's object type and raw buffer, then
            // configured; entries that cannot be rebuilt are skipped without error.
            var uObj = UObjAdmin.InstBy(obj.Uuid.UObjType(), obj.Buff);
            if (uObj is not null)
            {
                await uObj.Config();
            }
        }
        return true;
    }
    #endregion

    #region ActivityLogs
    public async Task<LogMeta[]> ReadPosLogList(IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav))
            return Array.Empty<LogMeta>();

        var tpLink = uav.Link as TPLink;
        return await Logger.ReadList(LogType.Pos, tpLink);
    }

    public async Task<LogEntryPos[]> ReadPosLogData(LogMeta meta, IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav))
            return Array.Empty<LogEntryPos>();

        // A zero group id or an empty log returns an empty array before any link traffic.
        if (meta.GId == 0 || meta.Count == 0)
            return Array.Empty<LogEntryPos>();

        bool valid = true;
        var tpLink = uav.Link as TPLink;
        var logs = new List<LogEntryPos>();
        uint startId = 0;
        // Reads entries by consecutive index from 0 and stops at the first null, so meta.Count
        // only serves to reject empty logs; an entry of another type makes the cast throw.
        while (valid)
        {
            var log = await Logger.Read(meta.GId, startId++, tpLink!);
            if (log is not null)
                logs.Add((LogEntryPos)log);
            else
                valid = false;
        }
        return logs.ToArray();
    }

    /// <summary>
    /// Same read loop as ReadPosLogData, but each entry is cast to LogEntryReduced.
    /// </summary>
    public async Task<LogEntryReduced[]> ReadReducedLogData(LogMeta meta, IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav))
            return Array.Empty<LogEntryReduced>();

        if (meta.GId == 0 || meta.Count == 0)
            return Array.Empty<LogEntryReduced>();

        bool valid = true;
        var tpLink = uav.Link as TPLink;
        var logs = new List<LogEntryReduced>();
        uint startId = 0;
        while (valid)
        {
            var log = await Logger.Read(meta.GId, startId++, tpLink!);
            if (log is not null)
                logs.Add((LogEntryReduced)log);
            else
                valid = false;
        }
        return logs.ToArray();
    }
    #endregion

    #region Hidden HOST_ONLY COMMANDs
    /// <summary>
    /// Sends hexStr unchanged to the UAV; any response other than RspCode.ok gives false.
    /// </summary>
    public async Task<bool> Authorize(string hexStr, IMonNotify? mon = null, UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (!PrepareLink(uav))
            return false;

        var tpLink = uav.Link as TPLink;
        var rsp = await tpLink.UAVAuthorize(hexStr);
        return rsp == RspCode.ok;
    }
    #endregion

    /// <summary>
    /// With no UAV given and none selected, this does nothing.
    /// </summary>
    public void DisConnect(UAVItem? uav = null)
    {
        uav ??= _currUAV;
        if (uav is not null)
        {
            uav.DisConnect();
        }
    }
}
