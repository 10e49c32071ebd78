// Stand-in for UnitySocketIO's SocketIO.SocketIOEvent (not rebuilt): an event name and its data.
namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name { get; set; }
        public JSONObject data { get; set; }

        public SocketIOEvent(string name, JSONObject data)
        {
            this.name = name;
            this.data = data;
        }
    }
}
