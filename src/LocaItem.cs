using UnityEngine;

/// <summary>
/// A localizable UILabel item. This component only holds a UILabel reference and a string
/// 'key' for the localisation. 
/// </summary>
public class LocaItem : MonoBehaviour {

    private UILabel destLabel;
    
    public string locaText = "[NOTEXT]";


    private void Awake()
    {
        SeearchLabelComponents();
    }

    private void Start()
    {
        Localize();
    }


    /// <summary>
    /// Also relocalizes on every enable, so labels that were inactive during a language change pick
    /// it up. On first activation this runs before Start.
    /// </summary>
    private void OnEnable()
    {
        Localize();
    }

    /// <summary>
    /// Sets the destinations UILabel text by LocaString/Key.
    /// </summary>
    public void Localize()
    {
        // The label is looked up again if it is missing. Without a UILabel, this does nothing.
        if (destLabel == null)
        {
            SeearchLabelComponents();

            if (destLabel == null)
                return;
        }

        // Keys must be bracketed, as in "[title]". Text outside brackets is kept as written.
        string text = LocaHandler.GetText(locaText);
        destLabel.text = text;
    }


    private void SeearchLabelComponents()
    {
        destLabel = gameObject.GetComponent<UILabel>();
    }

}
