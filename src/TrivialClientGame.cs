/// <summary>
/// Minimal client game: pressing play starts a match. Every incoming message whose runtime type is
/// exactly ATestMessage stores its value and increments a count, while other message types,
/// including subclasses, are ignored. The base is constructed with null.
/// </summary>
public class TrivialClientGame : UnifiedNetworkClientGame
{
    public int numberOfMessagesReceived = 0;
    public int lastTestMessageReceived = -1;

    public TrivialClientGame(MatchFinder matchFinder) : base(null)
    {
    }

    public void OnPlayPressed()
    {
        InitializeMatch();
    }

    protected override void ProcessMessage(Message input)
    {
        System.Type typeOfMessage = input.GetType();

        if (typeOfMessage == typeof(ATestMessage))
        {
            ATestMessage testMessage = input as ATestMessage;
            lastTestMessageReceived = testMessage.value;
            numberOfMessagesReceived++;
        }
    }
}
