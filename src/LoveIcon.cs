/*
 * Makes an icon pulse forever. Each cycle scales it to 0.8 over half a second, then to 0.1 over
 * half a second. The next cycle starts only after both tweens finish, so one pulse takes one
 * second.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class LoveIcon : MonoBehaviour
{
    private const string _ResourcePath = "Dialog/Love";
    private void Start()
    {
        StartCoroutine(pump());
    }

    IEnumerator pump()
    {
        while (true)
        {
            bool startPump = false;
            transform.DOScale(0.8f, 0.5f).OnComplete(() =>
            {
                transform.DOScale(0.1f,0.5f).OnComplete(() =>
                {
                    startPump = true;
                });
            });
            yield return new WaitUntil(()=>startPump);
        }
    }

    /// <summary>
    /// Instantiates the Resources prefab under parent; Start then begins the pulse.
    /// </summary>
    public static GameObject Create(Transform parent)
    {
        return GameObject.Instantiate(Resources.Load<LoveIcon>(_ResourcePath), parent).gameObject;
    }
    
}
