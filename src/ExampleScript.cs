/*
 * An empty MonoBehaviour with no fields or methods.
 */
using NatShareU;
using NatShareU.Docs;
using UnityEngine;

public class ExampleScript : MonoBehaviour
{
    
}
