using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using TMPro;

/// <summary>
/// Opens an email link when a TextMesh Pro link is clicked.
/// </summary>
public class MyScreenController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    [Tooltip("The UI GameObject having the TextMesh Pro component.")]
    private TMP_Text text;

    private const string myEmail = "mailto:developer@mail.example";
    private const string PrinetorEMail = "mailto:artist@mail.example";

    // The TMP_Text has subscribe to this event in the Awake function of the TMP_Text script.
    public void OnPointerClick(PointerEventData eventData)
    {
        // We'll find out if a link has been clicked.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, null);

        // If we hit a link  - were there any links ?
        if (linkIndex != -1)
        {
            // Look up the link information
            TMP_LinkInfo linkInfo = text.textInfo.linkInfo[linkIndex];

            var linkId = linkInfo.GetLinkID();

            // Only link IDs "ID_0" and "ID_1" map to an address.
            var url = (linkId == "ID_0" ? PrinetorEMail :
                       (linkId == "ID_1" ? myEmail :
                                                  ""));

            Debug.Log($"URL clicked: linkInfo[{linkIndex}].id={linkId}" +
                               $"   ==>   url={url}");

            Application.OpenURL(url);
        }
    }
}
