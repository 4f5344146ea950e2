/*
 * Photon MonoBehaviour that declares no members.
 */
using UnityEngine;

public class NetInputTest : Photon.MonoBehaviour
{
}
