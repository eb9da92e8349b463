using System;

/// <summary>
/// Tells the opponent the step at which the game ended and the result as seen by the sender.
/// </summary>
[Serializable]
public class GameIsOverMessage : Message
{
    public ushort stepOfGameOver;
    public MatchEndState endResult;

    public GameIsOverMessage(ushort _stepOfGameOver, MatchEndState _endResult)
    {
        this.stepOfGameOver = _stepOfGameOver;
        this.endResult = _endResult;
    }

    public override string GetMessageType()
    {
        return "Game Is Over Message";
    }

    public override MessageClass GetMessageClass()
    {
        return MessageClass.GameIsOver;
    }
}
