/*
 * Animator state behaviour with no overrides, so it adds no behaviour.
 */
using UnityEngine;
using Framework;

public class StartChapterCinematic : StateMachineBehaviour{
}
