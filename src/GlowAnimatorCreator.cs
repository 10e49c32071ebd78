using UnityEngine;
using UnityEngine.UI;

public class GlowAnimatorCreator : MonoBehaviour
{
    public Material mat;

    GameObject newGo;

    void Start()
    {
        GameObject c = GameObject.Find("Canvas");

        GameObject btn = c.transform.FindDeepChild("GodfatherBG/Godfather/Tabs/ButtonMyGF").gameObject;
        newGo = Instantiate(btn, btn.transform.parent, false);


        foreach (Transform child in newGo.transform)
            Destroy(child.gameObject);

        // One above the original so the glow draws on top of it, since later siblings render after
        // earlier ones in a UI canvas.
        newGo.transform.SetSiblingIndex(btn.transform.GetSiblingIndex() + 1);
        Image im = newGo.GetComponent<Image>();
        im.material = mat;
        // Lets clicks pass through the copy to the real button underneath.
        im.raycastTarget = false;
        Destroy(newGo.GetComponent<Button>());
        var gp = newGo.AddComponent<GlowPulse>();
        gp.lowAlpha = 0.25f;
    }

    private void OnDestroy()
    {
        Destroy(newGo);
    }
}
