/*
 * Describes a test's outputs and macros: an OutputDefinition owns one graph and one list, the
 * graph has a fixed X axis and a growing set of Y axes, and the list has a growing set of datum
 * columns. These sets grow through DefinitionList.Add(), which creates each item before the caller
 * fills it.
 */
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Methods
{
    /// <summary>
    /// A list whose Add() creates a new item, appends it and returns it for the caller to fill.
    /// </summary>
    public class DefinitionList<T> : List<T> where T : new()
    {
        /// <summary>
        /// This overloads List.Add(T) by arity and stores the item before returning it. For a
        /// struct T the returned value is a copy, so filling it afterwards changes the stored entry
        /// only when T is a reference type.
        /// </summary>
        public T Add()
        {
            T item = new T();
            Add(item);
            return item;
        }
    }

    public class MacroDefinition
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public string Procedure { get; set; }
    }

    public class OutputDefinition : IOutputDefinition
    {
        /// <summary>
        /// Graph and List are created with the output and have no setter, so they are never null.
        /// </summary>
        public GraphicOutputDefinition Graph { get; } = new GraphicOutputDefinition();
        public TabularOutputDefinition List { get; } = new TabularOutputDefinition();
    }

    public class GraphicOutputDefinition : IGraphicOutputDefinition
    {
        public bool Enabled { get; set; }
        public AxisDatumDefinition XAxis { get; } = new AxisDatumDefinition();
        public DefinitionList<AxisDatumDefinition> YAxes { get; } = new DefinitionList<AxisDatumDefinition>();
    }

    public class AxisDatumDefinition : IAxisDatumDefinition
    {
        public IDescriptor Datum { get; set; }
        public IDescriptor Scale { get; set; }
        public IQualifiedDouble LeftBottom { get; set; }
        public IQualifiedDouble RightTop { get; set; }
    }

    public class TabularOutputDefinition : DefinitionList<DatumDefinition>, ITabularOutputDefinition
    {
    }

    public class DatumDefinition : IDatumDefinition
    {
        public IDescriptor Datum { get; set; }
    }
}
