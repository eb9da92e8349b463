/*
 * Picks a sprite for the running platform and, in Awake, sets it as the target Image's override
 * sprite so the Image shows it instead of its own sprite. A new PlatformDetector is built on each
 * call, and Windows and macOS standalone builds share one sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteSwapperByPlatform : MonoBehaviour
{
    public Image targetImage;
    
    public Sprite androidSprite;
    public Sprite iOSSprite;
    public Sprite winRTSprite;
    public Sprite amazonSprite;
    public Sprite standAloneSprite;
    public Sprite editorSprite;

	void Awake () 
	{
        targetImage.overrideSprite = GetCurrentPlatformSprite();
	}
	
    public Sprite GetCurrentPlatformSprite()
   {
        PlatformDetector pDetector = new PlatformDetector();

        switch (pDetector.GetCurrentPlatform())
        { 
		case Platform.Editor:
			return editorSprite;			
		case Platform.Windows_Standalone:
		case Platform.MacOS_Standalone:
			return standAloneSprite;
		case Platform.iOS:
			return iOSSprite;
		case Platform.WinRT:
			return winRTSprite;
		case Platform.Android:
			return androidSprite;
		case Platform.Amazon:
			return amazonSprite;
		// Any other platform gives null, and a null override sprite leaves the Image showing its
		// normal sprite.
		default:
               return null;
        }
   }
}
