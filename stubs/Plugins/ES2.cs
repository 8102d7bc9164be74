// Stand-in for Easy Save 2 (ES2): values saved as JSON files in Application.persistentDataPath.
// "file?tag=name" is one tagged value in a file holding several; an id without a tag is a file
// holding one value.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public static class ES2
{
    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new ConstructorResolver(),
        DateParseHandling = DateParseHandling.None
    });

    public static void Save<T>(T value, string id)
    {
        string file;
        string tag;
        Parse(id, out file, out tag);

        JToken token = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
        if (tag != null)
        {
            // Other tags already in the file are kept; an untagged file is replaced.
            JObject tags = ReadFile(file) as JObject ?? new JObject();
            tags[tag] = token;
            token = tags;
        }
        WriteFile(file, token);
    }

    public static T Load<T>(string id)
    {
        JToken token = Find(id);
        if (token == null)
        {
            throw new InvalidOperationException("ES2: nothing saved at \"" + id + "\"");
        }
        return token.ToObject<T>(serializer);
    }

    public static T[] LoadArray<T>(string id)
    {
        return Load<T[]>(id);
    }

    public static bool Exists(string id)
    {
        return Find(id) != null;
    }

    /// <summary>
    /// Removes the whole file, whatever tag the id names.
    /// </summary>
    public static void Delete(string id)
    {
        string file;
        string tag;
        Parse(id, out file, out tag);
        string path = PathOf(file);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    // The stored value for an id, or null when the file or tag is missing.
    static JToken Find(string id)
    {
        string file;
        string tag;
        Parse(id, out file, out tag);
        JToken token = ReadFile(file);
        if (token == null || tag == null)
        {
            return token;
        }
        JObject tags = token as JObject;
        return tags == null ? null : tags[tag];
    }

    static void Parse(string id, out string file, out string tag)
    {
        tag = null;
        int q = id.IndexOf('?');
        if (q < 0)
        {
            file = id;
            return;
        }
        file = id.Substring(0, q);
        foreach (string part in id.Substring(q + 1).Split('&'))
        {
            if (part.StartsWith("tag="))
            {
                tag = part.Substring(4);
            }
        }
    }

    static string PathOf(string file)
    {
        return Path.Combine(UnityEngine.Application.persistentDataPath, file);
    }

    static JToken ReadFile(string file)
    {
        string path = PathOf(file);
        if (!File.Exists(path))
        {
            return null;
        }
        using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))))
        {
            reader.DateParseHandling = DateParseHandling.None;
            return JToken.ReadFrom(reader);
        }
    }

    static void WriteFile(string file, JToken token)
    {
        File.WriteAllText(PathOf(file), token.ToString(Formatting.Indented));
    }

    /// <summary>
    /// Builds types without a default constructor through the public constructor whose parameter
    /// names all match stored members (case-insensitive).
    /// </summary>
    class ConstructorResolver : DefaultContractResolver
    {
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (contract.DefaultCreator != null && !contract.DefaultCreatorNonPublic)
            {
                return contract;
            }

            ConstructorInfo ctor = objectType.GetConstructors()
                .Where(c => c.GetParameters().Length > 0 && c.GetParameters().All(p => contract.Properties.GetClosestMatchProperty(p.Name) != null))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (ctor != null)
            {
                contract.OverrideCreator = args => ctor.Invoke(args);
                contract.CreatorParameters.Clear();
                foreach (JsonProperty p in CreateConstructorParameters(ctor, contract.Properties))
                {
                    contract.CreatorParameters.Add(p);
                }
            }
            return contract;
        }
    }
}
