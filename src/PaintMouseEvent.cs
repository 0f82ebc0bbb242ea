/*
 * Specializes the generic mouse event handler for ButterflyPaintSelectable, adding no members.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Util;
using UnityEngine.Events;
public class PaintMouseEvent : GenericMouseEvent<ButterflyPaintSelectable> {
}
