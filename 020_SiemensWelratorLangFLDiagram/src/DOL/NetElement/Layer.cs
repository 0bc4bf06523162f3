using System;
using FLGe = Siemens.Welrator.PlcLanguages.FLGraphicEditor;

#pragma warning disable 1591
#pragma warning disable 6054
#pragma warning disable 6055
#pragma warning disable 6058
#pragma warning disable 6059
#pragma warning disable 6062
#pragma warning disable 6063
#pragma warning disable 6250
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// Layer ist die Farbbeschreibung eines NetElementes.
    /// Mit Hilfe dieser Methodik kann bis zu 32 fachen Layerkonkatinationen durchgeführt werden.
    /// Jedes Bit in einer UINT steht für eine Projektion.
    /// </summary>
    public class Layer : Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationLayer, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDLayer
    {
        /// <summary>
        /// Default is static and settable, so changing it affects all Layer instances created
        /// afterwards and all IsLayerDefault checks.
        /// </summary>
        private static FLGe.ElementLayer m_Default = FLGe.ElementLayer.Code | FLGe.ElementLayer.Drawing;
        private FLGe.ElementLayer m_Layer;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Layer" /> Klasse.
        /// </summary>
        public Layer()
        {
            m_Layer = Default;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Layer" /> Klasse.
        /// </summary>
        /// <param name="init">The initialize value.</param>
        public Layer(FLGe.ElementLayer init)
        {
            m_Layer = init;
        }

        /// <summary>
        /// Erfraegt den Enum Elementlayer.
        /// </summary>
        /// <value>The element layer.</value>
        public FLGe.ElementLayer ElementLayer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        /// <summary>
        /// Gibt den Default-Wert des Layers zurück.
        /// </summary>
        /// <value>The default.</value>
        public static FLGe.ElementLayer Default
        {
            get { return m_Default; }
            set { m_Default = value; }
        }

        /// <summary>
        /// Check if layer is default.
        /// </summary>
        public bool IsLayerDefault
        {
            get
            {
                // True when every default bit is set, even if extra bits are also set.
                return IsBitSet(Default);
            }
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <value>The ElementLayer as string.</value>
        public string String
        {
            get
            {
                return m_Layer.ToString();
            }
            set
            {
                // Parsing ignores case and accepts comma-separated flag names. An unknown name
                // throws.
                m_Layer = (FLGe.ElementLayer)Enum.Parse(typeof(FLGe.ElementLayer), value, true);
            }
        }

        /// <summary>
        /// Check if layer is code.
        /// </summary>
        public bool IsLayerCode
        {
            get
            {
                return IsBitSet(FLGe.ElementLayer.Code);
            }
            set
            {
                if (value)
                {
                    SetBitValue(FLGe.ElementLayer.Code);
                    return;
                }
                DeleteBitValue(FLGe.ElementLayer.Code);
            }
        }

        /// <summary>
        /// Check if layer is drawing.
        /// </summary>
        public bool IsLayerDrawing
        {
            get
            {
                return IsBitSet(FLGe.ElementLayer.Drawing);
            }
            set
            {
                if (value)
                {
                    SetBitValue(FLGe.ElementLayer.Drawing);
                    return;
                }
                DeleteBitValue(FLGe.ElementLayer.Drawing);
            }
        }

        public override string ToString()
        {
            return "Layer: " + String + ", {" + GetType().ToString() + "}";
        }

        /// <summary>
        /// Bit-Value setzen anhand des Bits
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetBitValue(FLGe.ElementLayer value)
        {
            m_Layer |= value;
        }

        /// <summary>
        /// Bit-Value löschen anhand des Bits.
        /// </summary>
        /// <param name="value">The value.</param>
        public void DeleteBitValue(FLGe.ElementLayer value)
        {
            m_Layer &= ~value;
        }

        /// <summary>
        /// True, wenn Bit gesetzt ist.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool IsBitSet(FLGe.ElementLayer value)
        {
            // Checks that all bits of the given value are set, not just any of them. An empty
            // value always gives true.
            return (m_Layer & value) == value;
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 6054
#pragma warning restore 6055
#pragma warning restore 6058
#pragma warning restore 6059
#pragma warning restore 6062
#pragma warning restore 6063
#pragma warning restore 6250
