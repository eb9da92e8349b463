/*
 * Holds a character image and an index, and fetches its own RectTransform on first access, then
 * caches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPointer : MonoBehaviour
{
	private RectTransform _rectTransform;

	public RectTransform ImageRectTransform
	{
		get
		{
			if (_rectTransform == null)
			{
				_rectTransform = GetComponent<RectTransform>();
			}
			return _rectTransform;
		}
	}

	public Image characterImage;

	public int index;
}
