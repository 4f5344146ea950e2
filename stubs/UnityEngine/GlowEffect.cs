// Stands in for Unity's Standard Assets: GlowEffect, the image effect that adds a glow to a camera's picture (kept only, draws nothing).
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
}
