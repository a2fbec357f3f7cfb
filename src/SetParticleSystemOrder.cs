/*
 * Sets the particle renderer's sorting order from Order at start and on each Inspector edit, also
 * in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetParticleSystemOrder : MonoBehaviour
{
    public int Order;

    ParticleSystem ps;

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        ps.renderer.sortingOrder = Order;
    }

    void OnValidate()
    {
        ps = GetComponent<ParticleSystem>();
        ps.renderer.sortingOrder = Order;
    }
}
