// Stand-in for GameSparks.Core.GSTypedResponse: the common fields of every GameSparks response.
namespace GameSparks.Core
{
    public class GSTypedResponse
    {
        protected GSData response;

        public GSTypedResponse(GSData response)
        {
            this.response = response ?? new GSData();
        }

        public bool HasErrors
        {
            get { return response.BaseData.ContainsKey("error"); }
        }

        public GSData Errors
        {
            get { return response.GetGSData("error"); }
        }

        public GSData ScriptData
        {
            get { return response.GetGSData("scriptData"); }
        }

        public string RequestId
        {
            get { return response.GetString("requestId"); }
        }
    }
}
