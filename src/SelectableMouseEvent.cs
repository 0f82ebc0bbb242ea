/*
 * Specializes the generic mouse event component for SelectableGameObject targets.
 */
using EduUtils.Events;
using UnityEngine;

public class SelectableMouseEvent : GenericMouseEvent<SelectableGameObject>
{

}
