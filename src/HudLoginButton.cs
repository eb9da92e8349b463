/*
 * Login button that calls OnLogin on the shared IHudLogin model when pressed. The model arrives
 * through SetHudLoginModel, so a press before that call finds model null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HudLoginButton : HudLoginComponent, IPointerDownHandler
{
    #region Public

    public int index;

    #endregion

    #region Private

    IHudLogin model;

    #endregion

    #region MonoBehaviour

    void OnEnable()
    {
        FindMyIndex();
    }

    public override void SetHudLoginModel(IHudLogin hudLoginModel)
    {
        model = hudLoginModel;
    }

    #endregion

    #region IPointerDownHandler implementation

    public void OnPointerDown(PointerEventData eventData)
    {
        model.OnLogin();
    }

    #endregion

    #region Privates

    /// <summary>
    /// Recomputed on every OnEnable, so index follows the button's current place among its
    /// siblings. For example, the first child gets 0.
    /// </summary>
    void FindMyIndex()
    {
        index = -1;

        Transform parent = this.transform.parent;

        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == this.transform)
            {
                index = i;
                break;
            }
        }
    }

    #endregion
}
