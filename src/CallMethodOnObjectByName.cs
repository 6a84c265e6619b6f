/*
 * On entering an animator state, resolves ComponentTypeName to a type, finds the object tagged
 * ObjectTag, and calls the method MethodName on that component by reflection, passing MethodArgs.
 */
using UnityEngine;
using System;

public class CallMethodOnObjectByName : StateMachineBehaviour {
    public string ObjectTag;

    public string ComponentTypeName;
    public string MethodName;
    public object[] MethodArgs;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Type componentType = Type.GetType(ComponentTypeName);
        GameObject gameObject = GameObject.FindGameObjectWithTag(ObjectTag);
        Component component = gameObject.GetComponent(componentType);
        component.GetType().GetMethod(MethodName).Invoke(component, MethodArgs);
    }
}
