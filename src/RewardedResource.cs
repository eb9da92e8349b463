/*
 * Sets the sprites and amount of a rewarded resource tile; the amount reads with a spaced prefix,
 * e.g. 50 becomes "x 50".
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RewardedResource : MonoBehaviour
{
  public Image mainImage;
  public Image resourceIcon;
  public TextMeshProUGUI amount;

  public void SetResourceVisuals(Sprite _resource,Sprite icon, int targetResource)
  {
    mainImage.overrideSprite = _resource;
    resourceIcon.overrideSprite = icon;
    amount.text = "x " + targetResource.ToString();
    
  }
}
