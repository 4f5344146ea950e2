/*
 * Declares an empty Photon MonoBehaviour subclass that adds no fields or methods.
 */
using UnityEngine;

public class LocalMatching : Photon.MonoBehaviour
{
}
