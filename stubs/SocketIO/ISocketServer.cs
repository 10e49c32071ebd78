// The server side behind the SocketIO stand-in: an in-process server plugs in here (no network is opened).
namespace SocketIO
{
    public interface ISocketServer
    {
        // Answers go back to the client as events, through client.EmitEvent.
        void OnClientEmit(SocketIOComponent client, string ev, JSONObject data);
    }
}
