// Stand-in for GameSparks.Core.GSData: a read view over the data of a GameSparks request or response.
using System;
using System.Collections.Generic;

namespace GameSparks.Core
{
    public class GSData
    {
        protected IDictionary<string, object> data;

        public GSData()
        {
            data = new Dictionary<string, object>();
        }

        public GSData(IDictionary<string, object> data)
        {
            this.data = data ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> BaseData
        {
            get { return data; }
        }

        public string JSON
        {
            get { return GSJson.To(data); }
        }

        public int? GetInt(string name)
        {
            object value;
            if (!data.TryGetValue(name, out value) || value == null)
                return null;
            if (value is int || value is long || value is double || value is float)
                return Convert.ToInt32(value);
            return null;
        }

        public string GetString(string name)
        {
            object value;
            data.TryGetValue(name, out value);
            return value as string;
        }

        public GSData GetGSData(string name)
        {
            object value;
            data.TryGetValue(name, out value);
            IDictionary<string, object> dict = value as IDictionary<string, object>;
            return dict == null ? null : new GSData(dict);
        }

        public override string ToString()
        {
            return JSON;
        }
    }
}
