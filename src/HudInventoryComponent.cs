/*
 * Base for inventory HUD pieces, which receive the shared IHudInventory model through
 * SetHudInventoryModel before use.
 */
using UnityEngine;

public abstract class HudInventoryComponent : MonoBehaviour
{
    #region Public

    public abstract void SetHudInventoryModel(IHudInventory hudModel);

    #endregion
}
