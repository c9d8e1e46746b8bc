// Stand-in for a MongoDB server (own code, in-memory), used because no MongoDB server can be had here.
// Query evaluation over BsonDocuments: filters, value comparison, sort and projection.
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace MongoStandIn;

internal sealed class CommandException(int code, string codeName, string message) : Exception(message)
{
    public int Code { get; } = code;
    public string CodeName { get; } = codeName;
}

internal static class Query
{
    public static CommandException BadValue(string message) => new(2, "BadValue", message);

    // All values reached by a dotted path; arrays of documents are traversed as MongoDB does.
    public static List<BsonValue> Resolve(BsonValue root, string path)
    {
        var found = new List<BsonValue>();
        Walk(root, path.Split('.'), 0, found);
        return found;
    }

    private static void Walk(BsonValue current, string[] parts, int i, List<BsonValue> found)
    {
        if (i == parts.Length) found.Add(current);
        else if (current is BsonDocument doc && doc.TryGetValue(parts[i], out var next)) Walk(next, parts, i + 1, found);
        else if (current is BsonArray array)
        {
            if (int.TryParse(parts[i], out int index) && index >= 0 && index < array.Count) Walk(array[index], parts, i + 1, found);
            foreach (var item in array.OfType<BsonDocument>()) Walk(item, parts, i, found);
        }
    }

    // The values themselves plus the elements of array values.
    private static IEnumerable<BsonValue> Unwind(List<BsonValue> values) => values.SelectMany(v => v is BsonArray a ? a.Prepend(v) : [v]);

    public static bool Matches(BsonDocument doc, BsonDocument? filter) => filter == null || filter.All(e => MatchElement(doc, e.Name, e.Value));

    private static bool MatchElement(BsonDocument doc, string name, BsonValue condition)
    {
        switch (name)
        {
            case "$and": return Clauses(condition).All(c => Matches(doc, c));
            case "$or": return Clauses(condition).Any(c => Matches(doc, c));
        }
        if (name.StartsWith('$')) throw BadValue($"unknown top level operator: {name}");
        var values = Resolve(doc, name);
        return IsOperatorDocument(condition) ? MatchOperators(values, condition.AsBsonDocument) : MatchEquals(values, condition);
    }

    public static bool IsOperatorDocument(BsonValue v) => v is BsonDocument d && d.ElementCount > 0 && d.GetElement(0).Name.StartsWith('$');

    private static IEnumerable<BsonDocument> Clauses(BsonValue v) => v is BsonArray a && a.Count > 0 && a.All(x => x is BsonDocument)
        ? a.Cast<BsonDocument>() : throw BadValue("$and/$or must be a nonempty array of objects");

    private static bool MatchEquals(List<BsonValue> values, BsonValue target)
    {
        if (target is BsonRegularExpression regex) return MatchRegex(values, regex.Pattern, regex.Options);
        if (target.IsBsonNull && values.Count == 0) return true;
        return Unwind(values).Any(v => Compare(v, target) == 0);
    }

    private static bool MatchRegex(List<BsonValue> values, string pattern, string options)
    {
        RegexOptions[] map = [RegexOptions.IgnoreCase, RegexOptions.Multiline, RegexOptions.Singleline, RegexOptions.IgnorePatternWhitespace];
        var flags = options.Where("imsx".Contains).Aggregate(RegexOptions.None, (f, c) => f | map["imsx".IndexOf(c)]);
        return Unwind(values).Any(v => v.IsString && Regex.IsMatch(v.AsString, pattern, flags, TimeSpan.FromSeconds(1)));
    }

    private static bool MatchOperators(List<BsonValue> values, BsonDocument ops) => ops.All(op => op.Name switch
    {
        "$in" => InArray(op.Value).Any(x => MatchEquals(values, x)),
        "$regex" => op.Value is BsonRegularExpression r
            ? MatchRegex(values, r.Pattern, ops.GetValue("$options", r.Options).AsString)
            : MatchRegex(values, op.Value.AsString, ops.GetValue("$options", "").AsString),
        "$options" => true,
        _ => throw BadValue($"unknown operator: {op.Name}"),
    });

    private static BsonArray InArray(BsonValue arg) => arg as BsonArray ?? throw BadValue("$in needs an array");

    public static bool IsTrue(BsonValue v) => v.IsNumeric ? v.ToDouble() != 0 : v.IsBoolean ? v.AsBoolean : !v.IsBsonNull && !v.IsBsonUndefined;

    private static bool IsFlag(BsonValue v) => v.IsBoolean || v.IsNumeric;

    // Canonical BSON type order (MinKey, null, numbers, strings, documents, arrays, binary, ObjectId, bool, date, timestamp, regex, MaxKey).
    private static int Rank(BsonValue v) => v.IsNumeric ? 2 : v.BsonType switch
    {
        BsonType.MinKey => 0, BsonType.Null or BsonType.Undefined => 1, BsonType.String or BsonType.Symbol => 3,
        BsonType.Document => 4, BsonType.Array => 5, BsonType.Binary => 6, BsonType.ObjectId => 7, BsonType.Boolean => 8,
        BsonType.DateTime => 9, BsonType.Timestamp => 10, BsonType.RegularExpression => 11, BsonType.MaxKey => 13, _ => 12,
    };

    public static int Compare(BsonValue a, BsonValue b)
    {
        int rank = Rank(a), c = rank.CompareTo(Rank(b));
        if (c != 0 || rank == 1) return c;
        if (a is BsonDocument x) // documents compare like arrays of their names and values
            (a, b) = (new BsonArray(x.SelectMany(e => new[] { e.Name, e.Value })), new BsonArray(b.AsBsonDocument.SelectMany(e => new[] { e.Name, e.Value })));
        if (a is BsonArray p && b is BsonArray q)
        {
            for (int i = 0; i < Math.Min(p.Count, q.Count); i++)
                if ((c = Compare(p[i], q[i])) != 0) return c;
            return p.Count.CompareTo(q.Count);
        }
        return a switch
        {
            BsonInt32 or BsonInt64 when b is BsonInt32 or BsonInt64 => a.ToInt64().CompareTo(b.ToInt64()),
            _ when rank == 2 => a.ToDouble().CompareTo(b.ToDouble()),
            BsonDateTime d => d.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch),
            _ => string.CompareOrdinal(a is BsonSymbol s ? s.Name : a.ToString(), b is BsonSymbol s2 ? s2.Name : b.ToString()), // strings, ObjectId (hex), bool, ...
        };
    }

    public static List<BsonDocument> Sort(IEnumerable<BsonDocument> docs, BsonDocument sort)
    {
        if (sort.Any(e => !e.Value.IsNumeric)) throw BadValue("only 1 and -1 sort orders are supported");
        var keys = sort.Select(e => (Path: e.Name, Sign: e.Value.ToDouble() < 0 ? -1 : 1)).ToList();
        return docs.Select(d => (Doc: d, Keys: keys.Select(k => SortKey(d, k.Path, k.Sign)).ToArray()))
            .Order(Comparer<(BsonDocument Doc, BsonValue[] Keys)>.Create((l, r) =>
            {
                for (int i = 0; i < keys.Count; i++)
                    if (Compare(l.Keys[i], r.Keys[i]) is var c and not 0) return c * keys[i].Sign;
                return 0;
            }))
            .Select(x => x.Doc).ToList();
    }

    // Arrays sort by their smallest element ascending and by their largest descending; missing sorts as null.
    private static BsonValue SortKey(BsonDocument doc, string path, int sign)
    {
        var values = Resolve(doc, path).SelectMany(v => v is BsonArray a ? a : [v]).ToList();
        values.Sort(Compare);
        return values.Count == 0 ? BsonNull.Value : sign < 0 ? values[^1] : values[0];
    }

    // Value of a "$Path" expression (null when missing); other non-operator values are literals.
    public static BsonValue? Evaluate(BsonDocument doc, BsonValue expression)
    {
        if (IsOperatorDocument(expression)) throw BadValue($"unsupported expression: {expression}");
        if (expression is not BsonString s || !s.Value.StartsWith('$')) return expression;
        var values = Resolve(doc, s.Value[1..]);
        return values.Count == 0 ? null : values.Count == 1 ? values[0] : new BsonArray(values);
    }

    // Find/$project projection: inclusion, exclusion, _id: 0 and computed fields ("$Path").
    public static BsonDocument Project(BsonDocument doc, BsonDocument? projection)
    {
        var copy = doc.DeepClone().AsBsonDocument;
        if (projection == null || projection.ElementCount == 0) return copy;
        bool hideId = projection.TryGetValue("_id", out var id) && IsFlag(id) && !IsTrue(id);
        var fields = projection.Where(e => !(e.Name == "_id" && IsFlag(e.Value))).ToList();
        if (fields.All(e => IsFlag(e.Value) && !IsTrue(e.Value)))
        {
            foreach (var e in fields) Exclude(copy, e.Name);
            if (hideId) copy.Remove("_id");
            return copy;
        }
        var result = new BsonDocument();
        if (!hideId && copy.TryGetValue("_id", out var docId)) result["_id"] = docId;
        foreach (var e in fields)
        {
            if (!IsFlag(e.Value)) { if (Evaluate(copy, e.Value) is { } value) result[e.Name] = value; }
            else if (IsTrue(e.Value)) Include(copy, result, e.Name);
            else throw BadValue("cannot mix inclusion and exclusion in a projection");
        }
        return result;
    }

    private static void Include(BsonDocument source, BsonDocument target, string path)
    {
        int dot = path.IndexOf('.');
        if (dot < 0) { if (source.TryGetValue(path, out var value)) target[path] = value; }
        else if (source.GetValue(path[..dot], null) is BsonDocument sub)
        {
            var inner = target.GetValue(path[..dot], null) as BsonDocument ?? [];
            Include(sub, inner, path[(dot + 1)..]);
            target[path[..dot]] = inner;
        }
    }

    private static void Exclude(BsonDocument doc, string path)
    {
        int dot = path.IndexOf('.');
        if (dot < 0) doc.Remove(path);
        else if (doc.GetValue(path[..dot], null) is BsonDocument sub) Exclude(sub, path[(dot + 1)..]);
    }
}
