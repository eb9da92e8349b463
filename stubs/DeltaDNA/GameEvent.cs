// Stand-in for DeltaDNA.GameEvent: a named analytics event.
namespace DeltaDNA
{
    public class GameEvent
    {
        public GameEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
