// Stand-in for EasyTween, a UI animation package that is not here: OpenCloseObjectAnimation shows its
// object when hidden and hides it when shown; the settings are taken and nothing is drawn.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    bool unscaledTime;
    float duration;

    public void OpenCloseObjectAnimation() => gameObject.SetActive(!gameObject.activeSelf);
    public void SetUnscaledTimeAnimation(bool value) => unscaledTime = value;
    public void SetAnimatioDuration(float value) => duration = value;
}
