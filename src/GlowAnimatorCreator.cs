/*
 * Clones a tab button at startup into a glow overlay: strips its children and Button, gives its
 * Image the material and adds a pulse. The clone is destroyed with this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlowAnimatorCreator : MonoBehaviour
{
    public Material mat;

    GameObject glow;

    void Start()
    {
        GameObject canvas = GameObject.Find("Canvas");

        GameObject btn = canvas.transform.FindDeepChild("GodfatherBG/Godfather/Tabs/ButtonMyGF").gameObject;
        glow = Instantiate(btn, btn.transform.parent, false);


        foreach (Transform child in glow.transform)
            Destroy(child.gameObject);

        // The next sibling index draws the glow over the original button.
        glow.transform.SetSiblingIndex(btn.transform.GetSiblingIndex() + 1);
        Image image = glow.GetComponent<Image>();
        image.material = mat;
        // Lets clicks pass through to the real button underneath.
        image.raycastTarget = false;
        Destroy(glow.GetComponent<Button>());
        var pulse = glow.AddComponent<GlowPulse>();
        pulse.lowAlpha = 0.25f;
    }

    private void OnDestroy()
    {
        Destroy(glow);
    }
}
