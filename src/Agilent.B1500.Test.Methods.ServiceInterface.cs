/*
 * Declares a test's output. The graph has one X axis and a list of Y axes, each naming its datum,
 * scale, left-bottom and right-top bounds. The table gains one datum column per Add call.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Test.Methods.ServiceInterface
{
    public interface IOutputDefinition
    {
        GraphicOutputDefinition Graph { get; }
        TabularOutputDefinition List { get; }
    }

    public interface IGraphicOutputDefinition
    {
        bool Enabled { get; set; }
        AxisDatumDefinition XAxis { get; }
        DefinitionList<AxisDatumDefinition> YAxes { get; }
    }

    public interface IAxisDatumDefinition
    {
        IDescriptor Datum { get; set; }
        IDescriptor Scale { get; set; }
        IQualifiedDouble LeftBottom { get; set; }
        IQualifiedDouble RightTop { get; set; }
    }

    public interface ITabularOutputDefinition
    {
        DatumDefinition Add();
    }

    public interface IDatumDefinition
    {
        IDescriptor Datum { get; set; }
    }
}
