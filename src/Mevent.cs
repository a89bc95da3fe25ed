public class Mevent {
    public enum MeventType {
        PlayerDelivered,
        PickupZoneActivated,
        LevelComplete,
        PreLevelLoad,
        PlayerKilled,
        PlayerRevived
    }

    public MeventType Type { get; private set; }

    public Mevent(MeventType type) {
        Type = type;
    }
}
