/*
 * Greys out every assigned booster button until the save flag HasSeenTutorialNine exists, and
 * removes the grey once it does. This runs on Start and again whenever GrayscaleBoosters is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterManager : MonoBehaviour
{
    [SerializeField]
    private Button[] Boosters;

    void Start()
    {
        GrayscaleBoosters();
    }

    public void GrayscaleBoosters()
    {
        for (int i = 0; i < Boosters.Length; i++)
        {
            bool hasSeenTutorialNine = ES2.Exists("HasSeenTutorialNine");
            if (hasSeenTutorialNine)
            {
                Boosters[i].gameObject.GetComponent<GrayscaleElement>().UnApplyGrayscale();
            }
            else
            {
                Boosters[i].gameObject.GetComponent<GrayscaleElement>().ApplyGrayscale();
            }
        }
    }
}
