// Stand-in for Mirror: a NetworkBehaviour is a plain MonoBehaviour.
namespace Mirror;

public class NetworkBehaviour : UnityEngine.MonoBehaviour { }
