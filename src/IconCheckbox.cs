/*
 * Keeps an Image's sprite in step with the sibling Toggle: Awake applies the current state once,
 * then listens for every later change.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconCheckbox : MonoBehaviour
{
    [SerializeField]
    private Image target = null;
    [SerializeField]
    private Sprite unChecked = null;
    [SerializeField]
    private Sprite isChecked = null;

    public void Awake()
    {

        OnToggle(GetComponent<Toggle>().isOn);
        GetComponent<Toggle>().onValueChanged.AddListener(OnToggle);
    }

    public void OnToggle(bool state)
    {
        target.sprite = state ? isChecked : unChecked;
    }

}
