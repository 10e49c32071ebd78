/*
 * Base for menu pages that hide by fading their CanvasGroup to zero alpha and show at full alpha,
 * tracking the state in hidden.
 */
using UnityEngine;

public class MenuContent : MonoBehaviour
{
	protected bool hidden;
    private CanvasGroup canvasGroup;
    
    /// <summary>
    /// Enabled reads true until Hide is first called, whatever the starting alpha is.
    /// </summary>
    [HideInInspector]
    public bool Enabled
    {
    	get
    	{
    		return !hidden;
    	}
    }
    
    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }
    
    public virtual void Hide()
    {
        canvasGroup.alpha = 0f;
        hidden = true;
    }
    
    public virtual void Show()
    {
        canvasGroup.alpha = 1f;
        hidden = false;
    }
}
