/*
 * Whenever the inspector TimeScale is edited, applies it to Unity's global time scale and the
 * character controller's TimeDivider. It also sets _Smooth to 1 minus the scale on every material
 * gathered in Awake whose name contains either listed substring.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlowMo : MonoBehaviour {
    private RaycastCharacterController2D controller;
    private List<Material> materials;
    [Range(0.01f, 1.0f)]
    public float TimeScale = 1.0f;

    void Awake() {
        GameObject character = GameObject.Find("Character");
        controller = character.GetComponent<RaycastCharacterController2D>();
        Renderer[] renderers = GameObject.FindObjectsOfType<Renderer>();
        materials = new List<Material>();
        foreach ( Renderer renderer in renderers ) {
            foreach ( Material material in renderer.materials ) {
                if ( material.name.Contains("Material_32_32_1024") || material.name.Contains("ItemsLit") ) {
                    materials.Add(material);
                }
            }
        }
    }

    void OnValidate() {
        Time.timeScale = TimeScale;
        if ( controller != null )
            controller.TimeDivider = TimeScale;
        if ( materials != null ) {
            foreach ( Material material in materials ) {
                // Example: TimeScale 0.25 gives _Smooth 0.75; at normal speed it is 0.
                material.SetFloat("_Smooth", (1f - TimeScale));
            }
        }
    }
}
