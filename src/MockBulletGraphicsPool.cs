/*
 * BulletGraphicsPool variant whose overrides do nothing: pool initialization is skipped, every
 * graphic request returns null and Unspawn ignores its argument.
 */
using UnityEngine;

public class MockBulletGraphicsPool : BulletGraphicsPool {
    public MockBulletGraphicsPool(BulletGraphicPoolData[] bulletGraphicPoolDatas, Transform bulletGraphicsContainer) : base(bulletGraphicPoolDatas, bulletGraphicsContainer) {
    }

    protected override void InitializePools(BulletGraphicPoolData[] bulletGraphicPoolDatas) {
    }

    public override BulletGraphic GetGraphicBulletOfType(BulletGraphicType effectType) {
        return null;
    }

    public override void Unspawn(BulletGraphic bulletGraphic) {
    }
}
