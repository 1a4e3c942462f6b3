// Stand-in for Unity (temporary)
namespace UnityEngine { }
