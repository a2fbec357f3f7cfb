// Stand-in for a raycast platformer-controller kit (outside code): the ray "collider" of the
// controller, written from its callers in src/. src/ only receives it (Platform2D.DoAction), so it
// has no members.

/// <summary>
/// One group of the controller's rays (its feet); handed to the Platform2D the character stands on.
/// </summary>
public class RaycastCollider2D
{
}
