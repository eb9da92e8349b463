/// <summary>
/// This class stores and encodes/decodes messages in binary so they can be sent over the network
/// </summary>
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Two first-in-first-out queues: messages waiting to be encoded and sent, and messages decoded
/// from received bytes waiting to be read.
/// </summary>
[Serializable]
public class MessageQueue {
	public Queue<Message> messagesToSend  =  new Queue<Message>();
	public Queue<Message> messagesReceived  =  new Queue<Message>();

    public MessageQueue() {

    }


    /// <summary>
    /// Limits the types BinaryFormatter may create while decoding. A type name that does not
    /// resolve or fails IsAllowed throws SerializationException, which aborts the whole Deserialize
    /// call.
    /// </summary>
    private sealed class MessageTypeBinder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName), false);
            if (type == null || !IsAllowed(type)) {
                throw new SerializationException(string.Format("Unexpected type in message data: {0}", typeName));
            }
            return type;
        }

        /// <summary>
        /// Recursive check. An array is judged by its element type. Primitives, enums, string,
        /// decimal, DateTime and TimeSpan pass. A generic type passes only if its definition is
        /// Nullable&lt;&gt;, lives in System.Collections.Generic or comes from Message's assembly,
        /// and every type argument also passes. Anything else must come from Message's assembly.
        /// For example, Message[] passes through its element type.
        /// </summary>
        static bool IsAllowed(Type type) {
            if (type.IsArray) {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan)) {
                return true;
            }
            if (type.IsGenericType) {
                Type definition = type.GetGenericTypeDefinition();
                if (definition.Assembly != typeof(Message).Assembly && definition != typeof(Nullable<>)
                    && definition.Namespace != "System.Collections.Generic") {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments()) {
                    if (!IsAllowed(argument)) {
                        return false;
                    }
                }
                return true;
            }
            return type.Assembly == typeof(Message).Assembly;
        }
    }


    /// <summary>
    /// A null object gives null instead of bytes.
    /// </summary>
    public static byte[] ObjectToByteArray(object obj) {
        if (obj == null) {
            return null;
        }

        BinaryFormatter bf  =  new BinaryFormatter();
        MemoryStream ms  =  new MemoryStream();
        bf.Serialize(ms, obj);

        return ms.ToArray();
    }


    /// <summary>
    /// Write leaves the stream position at the end, so the stream must be rewound to 0 before
    /// Deserialize can read the payload from the start. The binder is set before deserializing so
    /// it applies to every type in the payload.
    /// </summary>
    public static object ByteArrayToObject(byte[] arrBytes) {
        MemoryStream memStream  =  new MemoryStream();
        BinaryFormatter binForm  =  new BinaryFormatter();
        binForm.Binder  =  new MessageTypeBinder();
        memStream.Write(arrBytes, 0, arrBytes.Length);
        memStream.Seek(0, SeekOrigin.Begin);
        object obj  =  binForm.Deserialize(memStream);

        return obj;
    }


 	public void Queue(Message msg) {
		messagesToSend.Enqueue(msg);
	}


    public int CountMessagesToSend { get { return this.messagesToSend.Count; } }


    public int CountMessagesRecieved { get { return this.messagesReceived.Count; } }


    /// <summary>
    /// Serializes every pending message as one Message[] in queue order. The queue is cleared only
    /// afterwards, so if serializing throws, the messages stay queued. An empty queue still
    /// produces the bytes of an empty array.
    /// </summary>
    public byte[] EncodeMessages() {
    	Message[] arrayOfMessages  =  this.messagesToSend.ToArray();
    	byte[] data  =  ObjectToByteArray(arrayOfMessages);				//encoding the queue of messages to be sent
        this.messagesToSend.Clear();

    	return data;
    }


    void DebugMessages(Message[] msgs) {
        for (int i = 0; i < msgs.Length; i++) {
            Debug.Log(msgs[i].GetMessageType());
        }
    }


    /// <summary>
    /// Accepts a Message[] from EncodeMessages, whose messages are enqueued in array order, or a
    /// single Message.
    /// </summary>
    public void DecodeMessages(byte[] data) {
        object obj = ByteArrayToObject(data);
        Message[] msgs = obj as Message[];

        if (msgs != null) {

            foreach (Message m in msgs) {
                this.messagesReceived.Enqueue(m);
            }
        } else {

            Message m = obj as Message;
            this.messagesReceived.Enqueue(m);
        }
    }


    /// <summary>
    /// Returns null once the received queue is empty.
    /// </summary>
    public Message ReadNextMessage() {
    	if (messagesReceived.Count > 0) {
    		return messagesReceived.Dequeue();
    	}

    	return null;
    }


    /// <summary>
    /// Dequeuing here removes the message, so it will not be part of the next EncodeMessages.
    /// </summary>
    public Message ReadNextUnsentMessage() {
        if (messagesToSend.Count > 0) {
            return messagesToSend.Dequeue();
        }

        return null;
    }
}
