using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;

public class ClonableTool
{
    /// <summary>
    /// BinaryFormatter needs the whole object graph to be marked Serializable, otherwise Serialize
    /// throws.
    /// </summary>
    public static T DeepClone<T>(T obj)
    {
        using (var ms = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(ms, obj);
            // The stream is rewound so Deserialize reads from the start.
            ms.Position = 0;

            return (T)formatter.Deserialize(ms);
        }
    }
    
    public static T CloneJson<T>(T source)
    {
        // Don't serialize a null object, simply return the default for that object
        if (ReferenceEquals(source, null))
        {
            return default(T);
        }
 
        // initialize inner objects individually
        // for example in default constructor some list property initialized with some values,
        // but in 'source' these items are cleaned -
        // without ObjectCreationHandling.Replace default constructor values will be added to result
        var settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
 
        // Round trips through JSON, so only members Newtonsoft.Json serializes are copied.
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), settings);
    }
}
