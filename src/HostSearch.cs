/*
 * Declares an empty class with no fields, methods or state of its own.
 */
using UnityEngine;

public class HostSearch
{
}
