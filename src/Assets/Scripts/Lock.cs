/*
 * Shows this lock only when the level number it guards is greater than UserData.UnlockedLevel.
 * That number is parsed from the parent's name, which must be an integer or int.Parse throws.
 */
using UnityEngine;

public class Lock : MonoBehaviour
{
    void Awake()
    {
        var number = int.Parse(transform.parent.name);
        gameObject.SetActive(number > UserData.UnlockedLevel);
    }
}
