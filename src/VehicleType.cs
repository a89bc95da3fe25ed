public enum VehicleType {
    Buggy,
    Truck
}
