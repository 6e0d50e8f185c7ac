// Stand-in for DigitalRuby's SimpleLUT: a colour-grading image effect; only `enabled` is used.
using UnityEngine;

namespace DigitalRuby.SimpleLUT
{
    public class SimpleLUT : MonoBehaviour { }
}
