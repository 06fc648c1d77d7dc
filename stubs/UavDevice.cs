/*
 * Stand-in for the UAV device (not a real aircraft): a TCP server on this machine that answers
 * the TPLink frames of Component.TPLink ([u16 length][command][payload] in, [u16 length][response
 * code][payload] out) from objects, mission slots and logs held in memory. Its authorize code is
 * unset, so it refuses every code until one is set.
 */
using System.Net;
using System.Net.Sockets;
using Component.Log;
using Component.Mission;
using Component.TPLink;
using Component.UObject;

namespace HostShare.Stubs;

public class UavDevice(int port = 0) : IDisposable
{
    readonly TcpListener _listener = new(IPAddress.Loopback, port);

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;
    public UDevType DevType { get; set; } = UDevType.Copter;
    public uint UavId { get; set; } = 1;
    public uint LinkVer { get; set; } = 2;
    /// <summary>The number of Hello frames answered with fail before one is answered ok.</summary>
    public int HandshakeFailures { get; set; }
    public byte[] AuthorizeCode { get; set; }
    public Dictionary<UObjType, byte[]> Objects { get; } = new()
    {
        [UObjType.Status] = new byte[8],
        [UObjType.Home] = [.. BitConverter.GetBytes(30.5), .. BitConverter.GetBytes(114.3), .. BitConverter.GetBytes(20.0)],
    };
    public List<FlyCmdItem>[] Missions { get; } = Enumerable.Range(0, FlyMission.MAX).Select(_ => new List<FlyCmdItem>()).ToArray();
    public int ActiveMission { get; private set; } = -1;
    /// <summary>Log groups by id; each entry is a LogEntryPos or a LogEntryReduced.</summary>
    public Dictionary<uint, List<object>> Logs { get; } = new();
    int _editSlot;

    public UavDevice Start()
    {
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (true)
                _ = Serve(await _listener.AcceptTcpClientAsync());
        });
        return this;
    }

    public void Dispose() => _listener.Stop();

    async Task Serve(TcpClient client)
    {
        using var stream = client.GetStream();
        var head = new byte[2];
        try
        {
            while (true)
            {
                await stream.ReadExactlyAsync(head);
                var body = new byte[BitConverter.ToUInt16(head)];
                await stream.ReadExactlyAsync(body);
                var payload = new MemoryStream();
                RspCode rsp;
                lock (this)
                    rsp = Handle((TPCmd)body[0], new BinaryReader(new MemoryStream(body, 1, body.Length - 1)), new BinaryWriter(payload));
                byte[] data = rsp == RspCode.ok ? payload.ToArray() : [];
                await stream.WriteAsync((byte[])[.. BitConverter.GetBytes((ushort)(data.Length + 1)), (byte)rsp, .. data]);
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException)
        {
        }
    }

    RspCode Handle(TPCmd cmd, BinaryReader r, BinaryWriter w)
    {
        switch (cmd)
        {
            case TPCmd.Hello:
                if (HandshakeFailures-- > 0)
                    return RspCode.fail;
                w.Write((byte)DevType);
                w.Write(UavId);
                return RspCode.ok;
            case TPCmd.LinkVer:
                w.Write(LinkVer);
                return RspCode.ok;
            case TPCmd.Authorize:
                var code = r.ReadBytes((int)r.BaseStream.Length);
                return AuthorizeCode is not null && code.SequenceEqual(AuthorizeCode) ? RspCode.ok : RspCode.refused;
            case TPCmd.ObjMeta:
                w.Write((byte)Objects.Count);
                foreach (var type in Objects.Keys)
                    w.Write((byte)type);
                return RspCode.ok;
            case TPCmd.ObjQuery:
                if (!Objects.TryGetValue((UObjType)r.ReadByte(), out var buff))
                    return RspCode.notFound;
                w.Write(buff);
                return RspCode.ok;
            case TPCmd.ObjConfig:
                var objType = (UObjType)r.ReadByte();
                if (!Objects.ContainsKey(objType))
                    return RspCode.notFound;
                Objects[objType] = r.ReadBytes((int)r.BaseStream.Length - 1);
                return RspCode.ok;
            case TPCmd.MisQuery:
                var misId = r.ReadByte();
                if (misId >= FlyMission.MAX)
                    return RspCode.notFound;
                w.Write((ushort)Missions[misId].Count);
                return RspCode.ok;
            case TPCmd.MisItem:
                misId = r.ReadByte();
                int index = r.ReadUInt16();
                if (misId >= FlyMission.MAX || index >= Missions[misId].Count)
                    return RspCode.notFound;
                Missions[misId][index].Write(w);
                return RspCode.ok;
            case TPCmd.MisSetup:
                _editSlot = r.ReadByte() % FlyMission.MAX;
                if (r.ReadByte() == 1)
                    Missions[_editSlot].Clear();
                return RspCode.ok;
            case TPCmd.MisDelete:
                int from = Math.Max(r.ReadUInt16() - 1, 0);
                if (from < Missions[_editSlot].Count)
                    Missions[_editSlot].RemoveRange(from, Missions[_editSlot].Count - from);
                return RspCode.ok;
            case TPCmd.MisAdd:
                Missions[_editSlot].Add(FlyCmdItem.Read(r));
                return RspCode.ok;
            case TPCmd.MisActivate:
                ActiveMission = r.ReadByte();
                return RspCode.ok;
            case TPCmd.LogList:
                var logType = (LogType)r.ReadByte();
                var groups = Logs.Where(g => g.Value.FirstOrDefault() is LogEntryPos == (logType == LogType.Pos)).ToList();
                w.Write((ushort)groups.Count);
                foreach (var g in groups)
                {
                    w.Write(g.Key);
                    w.Write((uint)g.Value.Count);
                }
                return RspCode.ok;
            case TPCmd.LogRead:
                uint gid = r.ReadUInt32(), idx = r.ReadUInt32();
                if (!Logs.TryGetValue(gid, out var entries) || idx >= entries.Count)
                    return RspCode.notFound;
                if (entries[(int)idx] is LogEntryPos pos)
                {
                    w.Write((byte)LogType.Pos);
                    w.Write(pos.Time); w.Write(pos.Lat); w.Write(pos.Lng); w.Write(pos.Alt); w.Write(pos.Yaw);
                }
                else if (entries[(int)idx] is LogEntryReduced red)
                {
                    w.Write((byte)LogType.Reduced);
                    w.Write(red.Time); w.Write(red.Lat); w.Write(red.Lng);
                }
                return RspCode.ok;
        }
        return RspCode.fail;
    }
}
