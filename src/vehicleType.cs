// Values run from 0 with no gaps: the shop casts loop indices straight to this enum.
public enum vehicleType {
    Truck,
    Bus,
    Tanker,
    Tractor
}
