using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;

public class CancelSearchButtonLogic : MonoBehaviour
{
    public InputField searchTextInput;//Search Input field

    /// <summary>
    /// Setting text also fires the InputField's onValueChanged listeners.
    /// </summary>
    public void ClearSearchInputText()
    {
        //Set the Input Field empty
        searchTextInput.text=string.Empty;
    }
}
