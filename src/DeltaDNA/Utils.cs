/*
 * Holds the fully qualified Java class name that the notifications wrapper loads.
 */
namespace DeltaDNA {
	namespace Android {
		public class Utils {
			 public const string DdnaNotificationsClassName = "com.deltadna.android.sdk.notifications.DDNANotifications";
		}
	}
}
