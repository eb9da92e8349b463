/*
 * Plain IHudInventory model whose card list is edited in the inspector. selectedInventoryAI hands
 * back the serialized array itself, and SelectedInventoryCards is its serializable entry type.
 */
using UnityEngine;

public class HudInventoryInspector : IHudInventory
{
    [Header("Player selected Inventory Cards")]
    public SelectedInventoryCards[] _selectedInventoryCards;

    public bool redraw { get; set; }

    public SelectedInventoryCards[] selectedInventoryAI
    {
        get { return _selectedInventoryCards; }
    }
}

[System.Serializable]
public class SelectedInventoryCards
{
    public int pictureID;
    public string name;
    public string description;
}
