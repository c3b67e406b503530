/*
 * A stored record of one wound, which body components replay when they start.
 */
using UnityEngine;

public class Wound
{
    public BodyType bodyType;
    public int woundLevel;
    public WeapenType weapentype;
    public Vector3 woundPosition;
}
