// Stand-in for a MongoDB server (own code, in-memory), used because no MongoDB server can be had here.
// Command handling over in-memory databases and collections, guarded by one lock.
using MongoDB.Bson;

namespace MongoStandIn;

internal sealed class CommandHandler
{
    private sealed record Index(string Name, BsonDocument Key, bool Unique);

    private sealed class Collection
    {
        public List<BsonDocument> Docs { get; } = [];
        public List<Index> Indexes { get; } = [new("_id_", new BsonDocument("_id", 1), true)];
    }

    private readonly object _lock = new();
    private readonly Dictionary<string, Dictionary<string, Collection>> _databases = [];

    public BsonDocument Handle(BsonDocument command, int connectionId)
    {
        try
        {
            string name = command.ElementCount > 0 ? command.GetElement(0).Name : throw Query.BadValue("empty command");
            string db = command.GetValue("$db", "admin").AsString, coll = command[0].IsString ? command[0].AsString : "";
            lock (_lock)
                return name switch
                {
                    "hello" or "isMaster" or "ismaster" => Hello(name != "hello", connectionId),
                    "ping" or "endSessions" => Ok(),
                    "killCursors" => Ok(new() { { "cursorsKilled", new BsonArray() }, { "cursorsNotFound", Array(command, "cursors") } }),
                    "insert" => Insert(db, coll, command),
                    "find" => Find(db, coll, command),
                    "update" => Update(db, coll, command),
                    "aggregate" => Aggregate(db, coll, command),
                    "distinct" => Distinct(db, coll, command),
                    "createIndexes" => CreateIndexes(db, coll, command),
                    _ => throw new CommandException(59, "CommandNotFound", $"no such command: '{name}'"),
                };
        }
        catch (Exception e) { return Error((e as CommandException)?.Code ?? 2, (e as CommandException)?.CodeName ?? "BadValue", e.Message); }
    }

    private static BsonDocument Ok(BsonDocument? fields = null) => (fields ?? []).Add("ok", 1.0);

    private static BsonDocument Error(int code, string codeName, string message) =>
        new() { { "ok", 0.0 }, { "errmsg", message }, { "code", code }, { "codeName", codeName } };

    // Standalone, writable; no topologyVersion so the driver polls instead of streaming.
    private static BsonDocument Hello(bool legacy, int connectionId) => Ok(new()
    {
        { legacy ? "ismaster" : "isWritablePrimary", true }, { "helloOk", true },
        { "maxBsonObjectSize", 16777216 }, { "maxMessageSizeBytes", 48000000 }, { "maxWriteBatchSize", 100000 },
        { "localTime", DateTime.UtcNow }, { "logicalSessionTimeoutMinutes", 30 }, { "connectionId", connectionId },
        { "minWireVersion", 0 }, { "maxWireVersion", 21 }, { "readOnly", false },
    });

    private Collection? Get(string db, string coll, bool create)
    {
        if (_databases.TryGetValue(db, out var colls) && colls.TryGetValue(coll, out var c)) return c;
        if (!create) return null;
        if (colls == null) _databases[db] = colls = [];
        return colls[coll] = new Collection();
    }

    private static BsonDocument? Doc(BsonDocument command, string field) => command.GetValue(field, null) as BsonDocument;

    private static BsonArray Array(BsonDocument command, string field) => command.GetValue(field, new BsonArray()).AsBsonArray;

    private static bool Flag(BsonDocument command, string field, bool fallback = false) => command.GetValue(field, fallback).ToBoolean();

    private List<BsonDocument> Select(string db, string coll, BsonDocument? filter) =>
        Get(db, coll, false)?.Docs.Where(d => Query.Matches(d, filter)).ToList() ?? [];

    private static BsonDocument CursorReply(string db, string coll, IEnumerable<BsonDocument> docs) =>
        Ok(new("cursor", new BsonDocument { { "firstBatch", new BsonArray(docs) }, { "id", 0L }, { "ns", $"{db}.{coll}" } }));

    private static BsonArray IndexKey(BsonDocument doc, Index index) => [.. index.Key.Names.Select(p => Query.Evaluate(doc, "$" + p) ?? BsonNull.Value)];

    // Message for the first unique index that doc would violate (the document `self` is ignored), else null.
    private static string? DuplicateKey(string ns, Collection coll, BsonDocument doc, BsonDocument? self)
    {
        foreach (var index in coll.Indexes.Where(i => i.Unique))
        {
            var key = IndexKey(doc, index);
            if (coll.Docs.Any(d => d != self && Query.Compare(IndexKey(d, index), key) == 0))
                return $"E11000 duplicate key error collection: {ns} index: {index.Name} dup key: {{ {string.Join(", ", index.Key.Names.Zip(key, (n, v) => $"{n}: {v}"))} }}";
        }
        return null;
    }

    private static BsonDocument WriteResult(int n, List<(int Index, string Message)> errors, BsonDocument? extra = null)
    {
        var result = new BsonDocument("n", n).AddRange(extra ?? []);
        if (errors.Count > 0)
            result["writeErrors"] = new BsonArray(errors.Select(e => new BsonDocument { { "index", e.Index }, { "code", 11000 }, { "errmsg", e.Message } }));
        return Ok(result);
    }

    private BsonDocument Insert(string db, string name, BsonDocument command)
    {
        var coll = Get(db, name, true)!;
        var errors = new List<(int, string)>();
        var docs = Array(command, "documents");
        int n = 0;
        for (int i = 0; i < docs.Count && (errors.Count == 0 || !Flag(command, "ordered", true)); i++)
        {
            var doc = docs[i].AsBsonDocument.DeepClone().AsBsonDocument;
            if (!doc.Contains("_id")) doc.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
            if (DuplicateKey($"{db}.{name}", coll, doc, null) is { } dup) errors.Add((i, dup));
            else { coll.Docs.Add(doc); n++; }
        }
        return WriteResult(n, errors);
    }

    private BsonDocument Find(string db, string name, BsonDocument command)
    {
        IEnumerable<BsonDocument> docs = Select(db, name, Doc(command, "filter"));
        if (Doc(command, "sort") is { } sort) docs = Query.Sort(docs, sort);
        docs = docs.Skip(command.GetValue("skip", 0).ToInt32());
        long limit = Math.Abs(command.GetValue("limit", 0).ToInt64());
        if (limit > 0) docs = docs.Take((int)Math.Min(limit, int.MaxValue));
        return CursorReply(db, name, docs.Select(d => Query.Project(d, Doc(command, "projection"))).ToList());
    }

    // Replacement documents only, keeping the stored _id.
    private BsonDocument Update(string db, string name, BsonDocument command)
    {
        var coll = Get(db, name, true)!;
        var errors = new List<(int, string)>();
        var updates = Array(command, "updates");
        int matched = 0, modified = 0;
        for (int i = 0; i < updates.Count && (errors.Count == 0 || !Flag(command, "ordered", true)); i++)
        {
            var spec = updates[i].AsBsonDocument;
            var u = Doc(spec, "u") is { } d && !Query.IsOperatorDocument(d) ? d : throw Query.BadValue("only replacement updates are supported");
            var target = coll.Docs.FirstOrDefault(doc => Query.Matches(doc, Doc(spec, "q")));
            if (target == null) continue;
            var updated = new BsonDocument("_id", target["_id"]).AddRange(u.Where(e => e.Name != "_id")).DeepClone().AsBsonDocument;
            if (DuplicateKey($"{db}.{name}", coll, updated, target) is { } dup) { errors.Add((i, dup)); continue; }
            matched++;
            if (Query.Compare(updated, target) == 0) continue;
            coll.Docs[coll.Docs.IndexOf(target)] = updated;
            modified++;
        }
        return WriteResult(matched, errors, new BsonDocument("nModified", modified));
    }

    private BsonDocument Aggregate(string db, string name, BsonDocument command)
    {
        IEnumerable<BsonDocument> docs = Get(db, name, false)?.Docs ?? [];
        foreach (var stage in Array(command, "pipeline").Select(s => s.AsBsonDocument.GetElement(0)))
        {
            var arg = stage.Value;
            docs = stage.Name switch
            {
                "$match" => docs.Where(d => Query.Matches(d, arg.AsBsonDocument)).ToList(),
                "$skip" => docs.Skip(arg.ToInt32()).ToList(),
                "$limit" => docs.Take(arg.ToInt32()).ToList(),
                "$group" => Group(docs, arg.AsBsonDocument),
                _ => throw new CommandException(40324, "Location40324", $"Unrecognized pipeline stage name: '{stage.Name}'"),
            };
        }
        return CursorReply(db, name, docs.Select(d => d.DeepClone().AsBsonDocument).ToList());
    }

    // $group by an _id expression (constant or "$Path") with $sum accumulators (constant or "$Path").
    private static List<BsonDocument> Group(IEnumerable<BsonDocument> docs, BsonDocument spec)
    {
        var sums = spec.Where(e => e.Name != "_id").Select(e => (e.Name, Arg: e.Value is BsonDocument { ElementCount: 1 } a && a.GetElement(0).Name == "$sum"
            ? a[0] : throw new CommandException(15952, "Location15952", $"unsupported accumulator for '{e.Name}'"))).ToList();
        var groups = new List<BsonDocument>();
        foreach (var doc in docs)
        {
            var key = Query.Evaluate(doc, spec.GetValue("_id", BsonNull.Value)) ?? BsonNull.Value;
            var group = groups.Find(g => Query.Compare(g["_id"], key) == 0);
            if (group == null) groups.Add(group = new BsonDocument("_id", key).AddRange(sums.Select(s => new BsonElement(s.Name, 0))));
            foreach (var (field, arg) in sums)
                if (Query.Evaluate(doc, arg) is { IsNumeric: true } v) group[field] = Add(group[field], v);
        }
        return groups;
    }

    private static BsonValue Add(BsonValue a, BsonValue b) => a.IsDouble || b.IsDouble || b.IsDecimal128 ? a.ToDouble() + b.ToDouble()
        : a.ToInt64() + b.ToInt64() is var sum && a.IsInt32 && b.IsInt32 && sum == (int)sum ? (BsonValue)(int)sum : sum;

    private BsonDocument Distinct(string db, string name, BsonDocument command)
    {
        var values = new BsonArray();
        foreach (var v in Select(db, name, Doc(command, "query")).SelectMany(d => Query.Resolve(d, command["key"].AsString)).SelectMany(v => v is BsonArray a ? a : [v]))
            if (!values.Any(x => Query.Compare(x, v) == 0)) values.Add(v.DeepClone());
        return Ok(new("values", values));
    }

    private BsonDocument CreateIndexes(string db, string name, BsonDocument command)
    {
        bool existed = Get(db, name, false) != null;
        var coll = Get(db, name, true)!;
        int before = coll.Indexes.Count;
        foreach (var spec in Array(command, "indexes").Select(v => v.AsBsonDocument))
            if (!coll.Indexes.Any(i => i.Name == spec["name"].AsString))
                coll.Indexes.Add(new Index(spec["name"].AsString, spec["key"].AsBsonDocument, Flag(spec, "unique")));
        return Ok(new() { { "createdCollectionAutomatically", !existed }, { "numIndexesBefore", before }, { "numIndexesAfter", coll.Indexes.Count } });
    }
}
