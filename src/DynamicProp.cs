/*
 * BoolDecorator subclass with no members of its own.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

public class DynamicProp : BoolDecorator
{
}
