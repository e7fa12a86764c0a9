/*
 * Holds shared string constants for the slide-in and slide-out triggers.
 */
using UnityEngine;

public sealed  class GameConstants{

    public const string slideInTrigger="SlideIn";
    public const string slideOutTrigger="SlideOut";
    

}
