using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// This class adds some "slop" to a connection. This is good to stress test the system in more "real world" conditions, where
/// there's packet loss, increased latency, jitter, and other things the real Internet can do to you.
///
/// When the client game upates, it feeds messages to this object via the Send function. From there, this object puts those
/// messages into queues and decides when (or if) to eventually send those messages off to the real connection object.
/// </summary>
public class FlakyConnectionAdapter : Connection {
   public readonly Connection realConnection;
   public readonly float expectedMillisecondsPerSend;

   /// <summary>
   /// Simulated clock in milliseconds, advanced only by Send and by expectedMillisecondsPerSend per
   /// call. Delay is therefore counted in Send calls, not real time: at 16 per send, a 50 ms delay
   /// releases the message on about the fourth later Send.
   /// </summary>
   float now;

   /// <summary>
   /// A percentage in 0..100. A message is dropped when the roll is not above it, so 100 or more
   /// drops every message.
   /// </summary>
   public float percentPacketLoss;
   public float minAdditionalLatency;
   public float maxAdditionalLatency;

   List<FutureMessage> futureMessages = new List<FutureMessage>();


   public FlakyConnectionAdapter(Connection _realConnection, float _expectedMillisecondsPerSend,
            float _minAdditionalLatency, float _maxAdditionalLatency, float _percentPacketLoss
            ) {
        realConnection = _realConnection;
        expectedMillisecondsPerSend = _expectedMillisecondsPerSend;

        minAdditionalLatency = _minAdditionalLatency;
        maxAdditionalLatency = _maxAdditionalLatency;
        percentPacketLoss = _percentPacketLoss;
   }


   public FlakyConnectionAdapter(Connection _realConnection, float _expectedMillisecondsPerSend, FlakyConnectionAdapterSettings settings) {
        realConnection = _realConnection;
        expectedMillisecondsPerSend = _expectedMillisecondsPerSend;

        minAdditionalLatency = settings.minAdditionalLatency;
        maxAdditionalLatency = settings.maxAdditionalLatency;
        percentPacketLoss = settings.percentPacketLoss;
   }


   public void UpdateFromSettings(FlakyConnectionAdapterSettings settings) {
      minAdditionalLatency = settings.minAdditionalLatency;
      maxAdditionalLatency = settings.maxAdditionalLatency;
      percentPacketLoss = settings.percentPacketLoss;
   }



   /// <summary>
   /// Order matters: advance the clock, store the new message with its due time, then release at
   /// most one due message. Queued messages only leave when Send is called again.
   /// </summary>
   public void Send(byte[] _data) {
      now += expectedMillisecondsPerSend;

      StoreMessageForFutureSending(_data);
      // Only one message is forwarded per call, so if several are due at once they drain one per
      // later Send.
      SendAnyReadyMessage();
   }


   public bool IsReadyToSend() {
      return realConnection.IsReadyToSend();
   }


   /// <summary>
   /// Reliable sends skip the loss and delay simulation entirely.
   /// </summary>
   public void SendReliably(byte[] _data) {
      realConnection.SendReliably(_data);
   }


   public void SendReliablyToOthersAndSelf(byte[] _data) {
      realConnection.SendReliablyToOthersAndSelf(_data);
   }



   void StoreMessageForFutureSending(byte[] _data) {
      // If _data is null, then the sender couldn't construct a message this frame; skip the process of storing it to send later.
      if (_data != null) {
         if (ThisMessageShouldMakeItThrough()) {
            futureMessages.Add(new FutureMessage(WhenShouldWeSendThisMessage(), _data));
         }
      }
   }


   bool SendAnyReadyMessage() {

      // Sorting puts the soonest due message at index 0. Delays are random, so a later message can
      // be due earlier and overtake an older one.
      futureMessages.Sort();

      if (futureMessages.Count > 0) {
         if (futureMessages[0].earliestTimeToSend <= now) {
            realConnection.Send(futureMessages[0].data);
            futureMessages.RemoveAt(0);
            return true;
         }
      }

      return false;
   }


   bool ThisMessageShouldMakeItThrough() {
      // The roll is in 0..100. For example, percentPacketLoss 25 drops roughly a quarter of
      // messages.
      float diceRoll = UnityEngine.Random.Range(0f, 100f);
      return diceRoll > percentPacketLoss;
   }


   float WhenShouldWeSendThisMessage() {
      // For example, with now 160 and a delay range of 20..80, the message is due somewhere from
      // 180 to 240.
      float additionalLatency = UnityEngine.Random.Range(minAdditionalLatency, maxAdditionalLatency);
      return now + additionalLatency;
   }


   public string ContentsAsDebugString() {
      StringBuilder sb = new StringBuilder();
      sb.AppendFormat("Flaky now = {0}; num = {1}\n", now, futureMessages.Count);
      for (int i = 0; i < futureMessages.Count; ++i) {
         sb.AppendLine(futureMessages[i].ToString());
      }

      return sb.ToString();
   }
}




/// <summary>
/// Range only limits the inspector sliders. The constructors and UpdateFromSettings copy values
/// without clamping.
/// </summary>
[Serializable]
public class FlakyConnectionAdapterSettings {
    [Range(0f, 1000f), Tooltip("Min additional latency in milliseconds")]
    public float minAdditionalLatency = 0;
    [Range(0f, 1000f), Tooltip("Max additional latency in milliseconds")]
    public float maxAdditionalLatency = 0;

    [Range(0f, 100f)]
    public float percentPacketLoss = 0;


    public FlakyConnectionAdapterSettings () {

    }


    /// <summary>
    /// Copies the three values, so later edits to either object do not affect the other.
    /// </summary>
    public FlakyConnectionAdapterSettings (FlakyConnectionAdapterSettings other) {
        this.minAdditionalLatency = other.minAdditionalLatency;
        this.maxAdditionalLatency = other.maxAdditionalLatency;
        this.percentPacketLoss = other.percentPacketLoss;
    }
}


/// <summary>
/// Ordered by earliestTimeToSend only; the payload takes no part in comparison.
/// </summary>
public class FutureMessage: IComparable {
   public readonly float earliestTimeToSend;
   public readonly byte[] data;


   public FutureMessage(float _earliestTimeToSend, byte[] _data) {
      earliestTimeToSend = _earliestTimeToSend;
      data = _data;
   }

   public int CompareTo(object obj) {
      FutureMessage otherObject = obj as FutureMessage;

      return earliestTimeToSend.CompareTo(otherObject.earliestTimeToSend);
   }

   public override string ToString() {
      // The adapter only creates these with non-null data, so Length is available for its entries.
      return string.Format("[FutureMessage t = {0}; msg len = {1}]", earliestTimeToSend, data.Length);
   }
}
