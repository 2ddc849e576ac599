/*
 * Exposes the most recently awakened object through a static instance field.
 */
using UnityEngine;

public class initCamRig : MonoBehaviour {

    public static initCamRig instance;

    void Awake()
    {
        instance = this;
    }
}
