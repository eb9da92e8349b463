/*
 * Backs a form for configuring a platoon: a type that toggles between "open" and "closed", and a
 * trophy amount that can be stepped up or down. Each change is written straight to its Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatoonInfoManager : MonoBehaviour
{
   public Text platoonTypeTxt; 
   public Text trophiesAmountTxt;

   private int trophiesAmount;
   private string platoonType;

    /// <summary>
    /// Sets the starting values without updating the Text fields. The labels show their inspector
    /// text until the first change.
    /// </summary>
    void Start()
    {
      trophiesAmount = 0;
      platoonType = "open";
    }


    /// <summary>
    /// Any value other than "open" switches back to "open".
    /// </summary>
    public void ChangePlatoonType()
    {
        if(platoonType.Equals("open"))
        {
          platoonType = "closed";
        }
        else
        {
          platoonType = "open";
        }
        platoonTypeTxt.text = platoonType;
    }

    public void IncreaseTrophiesAmount()
    {
      trophiesAmount ++;
      trophiesAmountTxt.text = trophiesAmount.ToString();
    }

    /// <summary>
    /// Kept from going below 0. At 0, pressing decrease only redisplays 0.
    /// </summary>
    public void DecreaseTrophiesAmount()
    {
      if(trophiesAmount > 0)
      {
          trophiesAmount --;
      }
      trophiesAmountTxt.text = trophiesAmount.ToString();
    }

}
