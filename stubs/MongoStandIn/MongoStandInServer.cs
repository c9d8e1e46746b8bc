// Stand-in for a MongoDB server (own code, in-memory), used because no MongoDB server can be had here.
// Wire protocol: legacy OP_QUERY handshake answered with OP_REPLY, then OP_MSG; loopback only.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoStandIn;

public sealed class MongoStandInServer : IDisposable
{
    private readonly TcpListener _listener;
    private readonly CancellationTokenSource _cts = new();
    private readonly ConcurrentDictionary<int, TcpClient> _clients = new();
    private readonly CommandHandler _handler = new();
    private int _connections, _requests;

    public int Port { get; }

    public MongoStandInServer(int port = 0)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        _ = Task.Run(AcceptLoopAsync);
    }

    public void Dispose()
    {
        if (_cts.IsCancellationRequested) return;
        _cts.Cancel();
        _listener.Stop();
        foreach (var client in _clients.Values) client.Dispose();
    }

    private async Task AcceptLoopAsync()
    {
        while (!_cts.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await _listener.AcceptTcpClientAsync(_cts.Token); }
            catch (Exception) { break; }
            int id = Interlocked.Increment(ref _connections);
            _clients[id] = client;
            _ = Task.Run(() => ServeAsync(client, id));
        }
    }

    // One message at a time: 16-byte header (length, requestID, responseTo, opCode), then the body.
    private async Task ServeAsync(TcpClient client, int connectionId)
    {
        try
        {
            client.NoDelay = true;
            var stream = client.GetStream();
            var header = new byte[16];
            while (!_cts.IsCancellationRequested)
            {
                await stream.ReadExactlyAsync(header, _cts.Token);
                int length = Int32(header, 0);
                if (length < 16 || length > 48_000_000) break;
                var body = new byte[length - 16];
                await stream.ReadExactlyAsync(body, _cts.Token);
                var reply = Int32(header, 12) switch
                {
                    2004 => HandleQuery(body, Int32(header, 4), connectionId),
                    2013 => HandleMsg(body, Int32(header, 4), connectionId),
                    var op => throw new InvalidDataException($"unsupported opCode {op}"),
                };
                if (reply != null) await stream.WriteAsync(reply, _cts.Token);
            }
        }
        catch (Exception) { } // connection closed, server disposed or malformed message
        finally
        {
            _clients.TryRemove(connectionId, out _);
            client.Dispose();
        }
    }

    // OP_QUERY: flags, fullCollectionName ("db.$cmd"), numberToSkip, numberToReturn, query. Answered with OP_REPLY.
    private byte[] HandleQuery(byte[] body, int requestId, int connectionId)
    {
        int end = System.Array.IndexOf(body, (byte)0, 4);
        var query = ReadDocument(body, end + 9);
        if (query.GetValue("$query", null) is BsonDocument wrapped) query = wrapped;
        string ns = Encoding.UTF8.GetString(body, 4, end - 4);
        if (!query.Contains("$db")) query["$db"] = ns.Split('.')[0];
        var prefix = new byte[20]; // responseFlags, cursorID, startingFrom: 0; numberReturned: 1
        prefix[16] = 1;
        return Frame(requestId, 1, prefix, _handler.Handle(query, connectionId));
    }

    // OP_MSG: flagBits, kind-0 body and kind-1 document sequences (merged into the body), optional checksum.
    private byte[]? HandleMsg(byte[] body, int requestId, int connectionId)
    {
        int flags = Int32(body, 0), end = body.Length - ((flags & 1) != 0 ? 4 : 0), pos = 4;
        BsonDocument? command = null;
        var sequences = new List<(string, BsonArray)>();
        while (pos < end)
        {
            if (body[pos++] == 0)
            {
                command = ReadDocument(body, pos);
                pos += Int32(body, pos);
                continue;
            }
            if (body[pos - 1] != 1) throw new InvalidDataException("unsupported section kind");
            int sectionEnd = pos + Int32(body, pos), nameEnd = System.Array.IndexOf(body, (byte)0, pos + 4);
            var docs = new BsonArray();
            string name = Encoding.UTF8.GetString(body, pos + 4, nameEnd - pos - 4);
            for (pos = nameEnd + 1; pos < sectionEnd; pos += Int32(body, pos)) docs.Add(ReadDocument(body, pos));
            sequences.Add((name, docs));
        }
        if (command == null) throw new InvalidDataException("OP_MSG without body");
        foreach (var (name, docs) in sequences) command[name] = docs;
        var reply = _handler.Handle(command, connectionId);
        return (flags & 2) != 0 ? null : Frame(requestId, 2013, new byte[5], reply); // moreToCome: no reply
    }

    private byte[] Frame(int responseTo, int opCode, byte[] prefix, BsonDocument reply)
    {
        var document = reply.ToBson();
        var message = new byte[16 + prefix.Length + document.Length];
        int[] header = [message.Length, Interlocked.Increment(ref _requests), responseTo, opCode];
        for (int i = 0; i < 4; i++) BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(i * 4), header[i]);
        prefix.CopyTo(message, 16);
        document.CopyTo(message, 16 + prefix.Length);
        return message;
    }

    private static BsonDocument ReadDocument(byte[] buffer, int pos)
    {
        using var stream = new MemoryStream(buffer, pos, Int32(buffer, pos), false);
        return BsonSerializer.Deserialize<BsonDocument>(stream);
    }

    private static int Int32(byte[] buffer, int pos) => BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(pos, 4));
}
