/*
 * Reveals its text character by character on the sibling BitmapText, with %p resolved, whenever it
 * is enabled or the text property is set.
 */
using UnityEngine;

public class StaggerText : MonoBehaviour
{
    [TextArea(3, 10)]
    [SerializeField]
    string str;

    void OnEnable()
    {
        Stagger();
    }

    public string text
    {
        get { return str; }
        set
        {
            str = value;
            Stagger();
        }
    }

    void Stagger()
    {
        GetComponent<BitmapText>().Stagger(MiniText.Resolve(str), 0.04f);
    }
}
