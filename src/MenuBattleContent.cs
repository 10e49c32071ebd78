/*
 * A menu page that, besides the base alpha fade, turns its dust particle object off when hidden
 * and back on when shown.
 */
using UnityEngine;

public class MenuBattleContent : MenuContent
{
    private GameObject particles;

    protected override void Awake()
    {
        base.Awake();
        particles = transform.FindDeepChild("ParticlesDust").gameObject;
    }

    public override void Hide()
    {
        base.Hide();
        particles.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        particles.SetActive(true);
    }
}
