/*
 * Clicking this object's collider switches to a car view and turns the collider off, so further
 * clicks are ignored until DefView turns it back on. Both paths stop and then restart the
 * ChangeTransform coroutine by name, so only one instance runs at a time.
 */
using UnityEngine;
using System.Collections;

public class GarageView : MonoBehaviour {

    public GameObject BackButton;
    public Transform Cam;
    public Transform CarViewTransform;
    public Transform DefViewTransform;

    void OnMouseDown()
    {
        CarView();
    }

    IEnumerator ChangeTransform()
    {
        yield return null;
    }

    void CarView()
    {
        collider.enabled = false;

        StopCoroutine("ChangeTransform");
        StartCoroutine("ChangeTransform");
    }
    public void DefView()
    {
        collider.enabled = true;

        StopCoroutine("ChangeTransform");
        StartCoroutine("ChangeTransform");
    }
}
