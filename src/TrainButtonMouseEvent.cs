/*
 * Mouse event component whose handlers receive the TrainButton as target.
 */
using EduUtils.Events;

public class TrainButtonMouseEvent : GenericMouseEvent<TrainButton> {
}
