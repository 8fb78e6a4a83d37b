// Stand-in for the MobileBloom and ColoredNoise image effects: camera effects that QualityManager
// switches on and off. Nothing is drawn, so they only keep their enabled state.
using UnityEngine;

public class MobileBloom : MonoBehaviour { }

public class ColoredNoise : MonoBehaviour { }
