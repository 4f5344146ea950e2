/*
 * Component whose only content is a public Texture2D reference.
 */
using UnityEngine;

public class Tex2DHolder : MonoBehaviour
{
    public Texture2D tex;
}
