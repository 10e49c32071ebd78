using DG.Tweening;
using UnityEngine;

/// <summary>
/// On the battle camera: zooms by field of view and turns the view so the local player's side
/// is at the bottom.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public float targetFOV = 60f;

    private Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    public void ZoomCamera(float fov, float duration, Ease ease)
    {
        cam.DOKill();
        cam.DOFieldOfView(fov, duration).SetEase(ease);
    }

    /// <summary>
    /// The map lies in the x-y plane; when the player's headquarters is in its top half, the camera
    /// turns half round the map centre.
    /// </summary>
    public void RotateCameraForPlayer(int player, MatchController.GameType gameType)
    {
        MatchController mc = Singleton<GameContext>.Instance.mc;
        Vector3 center = mc.map.transform.position;
        foreach (GameObject building in mc.defaultBuildings)
        {
            CrownBuilding crown = building.GetComponent<CrownBuilding>();
            if (crown.team == player && crown.headquarters && building.transform.position.y > center.y)
            {
                Quaternion turn = Quaternion.Euler(0f, 0f, 180f);
                transform.position = center + turn * (transform.position - center);
                transform.rotation = turn * transform.rotation;
                return;
            }
        }
    }
}
