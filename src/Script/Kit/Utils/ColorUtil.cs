/*
 * Builds Unity colours from byte channels or a packed integer, returned as Color through Color32's
 * conversion.
 */
using UnityEngine;

namespace Script.Kit.Utils {
    public class ColorUtil {

        //使用Argb构建Color
        public static Color Color32(byte r, byte g, byte b, byte a = 0xff) {
            return new Color32(r, g, b, a);
        }

        //使用Argb构建Color
        public static Color Color32(int argb) {
            // Unpacks from the low byte up as b, g, r, a; for example 0x7FFF0000 gives a 127, r
            // 255, g 0, b 0.
            Color32 obj = new Color32();
            obj.b = (byte)(argb & 0xff);
            obj.g = (byte)(argb >> 8 & 0xff);
            obj.r = (byte)(argb >> 16 & 0xff);
            obj.a = (byte)(argb >> 24 & 0xff);
            return obj;
        }

    }
}
