/*
 * Declares a component owning an XML schema and its components, tracking unapplied changes with an
 * event, and offering schema validation and alteration.
 */
using System;
using Valrozo.TypeLib.XML;

namespace Valrozo.Model
{
  public interface I_SchemaComponent
  {
    event EventHandler HasUnAppliedChangesChangedEvent;
    bool HasUnAppliedChanges { get; }
    XMLSchema DataSchema { get; }
    ContainerComponents L_Components { get; }
    void SetUnAppliedChangesState();
    bool ValidateSchema();
    bool AlterSchema();
  }
}
