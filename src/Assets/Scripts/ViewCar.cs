/*
 * Inspector data for a displayed car: top speed, colour choices with textures, and body material.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarColor
{
    public string Name;
    public Color AColor;
    public Texture CarTexture;
}

public class ViewCar : MonoBehaviour
{
    public float TopSpeed;
    public List<CarColor> Colors;
    public Material BodyMaterial;
}
