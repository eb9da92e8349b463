/*
 * Wraps the Java notifications class through Unity's Android bridge, forwarding calls as static
 * Java method invocations by name.
 */
using UnityEngine;
namespace DeltaDNA.Android {
	internal class DDNANotifications
	{
		 AndroidJavaClass ddnaNotifications;
		
		public DDNANotifications ()
		{
			// The class is resolved once here and reused by every later static call.
			this.ddnaNotifications = new AndroidJavaClass (
			    Utils.DdnaNotificationsClassName);
		}
		
		public void MarkUnityLoaded ()
		{
			this.ddnaNotifications.CallStatic("markUnityLoaded");
		}
		
		public void Register (AndroidJavaObject context, bool secondary)
		{
			this.ddnaNotifications.CallStatic ("register", context, secondary);
		}
	}
}
