/*
 * Holds five fixed AdMob ad unit ids as static readonly strings, one for each ad format named by
 * its field; the class has no behaviour.
 */
using UnityEngine;

public class KeyTestAdMob : MonoBehaviour
{
    public static readonly string banner = "ca-app-pub-3940256099942544/6300978111";
    public static readonly string interstitial = "ca-app-pub-3940256099942544/1033173712";
    public static readonly string video = "ca-app-pub-3940256099942544/5224354917";
    public static readonly string advanced = "ca-app-pub-3940256099942544/2247696110";
    public static readonly string native = "ca-app-pub-3940256099942544/2793859312";

}
