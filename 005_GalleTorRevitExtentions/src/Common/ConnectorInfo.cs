/*
 * Collects the connectors of a Revit element and looks one up by flow direction. The constructor
 * fills Connectors from a cable tray, pipe or duct through its own ConnectorManager, or from a
 * family instance through its MEPModel. The lookup methods then return the first connector whose
 * Direction matches, or null. Errors from the Revit API are caught and dropped at each step, so
 * callers see a missing connector as null rather than as an exception.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace GalleTor.Revit.Extentions.Common
{
    public class ConnectorInfo
    {
        /// <summary>
        /// Stays null, not empty, when the element matches none of the handled types or has no
        /// connectors; it is created on the first AddConnector call.
        /// </summary>
        public List<Connector> Connectors;

        /// <summary>
        /// An element can match at most one of the four casts, since these Revit classes sit on
        /// separate branches of the Element hierarchy. Each branch has its own try/catch, so a
        /// failure partway through a connector set keeps the connectors added before it.
        /// </summary>
        public ConnectorInfo(Element element)
        {
            var cableTray = element as CableTray;
            if (cableTray != null)
            {
                try
                {
                    if (cableTray.ConnectorManager != null)
                    {
                        var connectorManager = cableTray.ConnectorManager;
                        // The Size check skips the loop for an empty set, and the list is then
                        // left null.
                        if (connectorManager.Connectors != null &&
                            connectorManager.Connectors.Size > 0)
                        {
                            ConnectorSet connectorSetCableTray = connectorManager.Connectors;
                            foreach (Connector connector in connectorSetCableTray)
                            {
                                if (connector != null)
                                {
                                    this.AddConnector(connector);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            var pipe = element as Pipe;
            if (pipe != null)
            {
                try
                {
                    if (pipe.ConnectorManager != null)
                    {
                        var connectorManager = pipe.ConnectorManager;
                        if (connectorManager.Connectors != null &&
                            connectorManager.Connectors.Size > 0)
                        {
                            ConnectorSet connectorSetPipe = connectorManager.Connectors;
                            if (connectorSetPipe != null)
                            {
                                foreach (Connector connector in connectorSetPipe)
                                {
                                    if (connector != null)
                                    {
                                        this.AddConnector(connector);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            var duct = element as Duct;
            if (duct != null)
            {
                try
                {
                    if (duct.ConnectorManager != null)
                    {
                        var connectorManager = duct.ConnectorManager;
                        if (connectorManager != null && connectorManager.Connectors != null &&
                            connectorManager.Connectors.Size > 0)
                        {
                            ConnectorSet connectorSetDuct = connectorManager.Connectors;
                            if (connectorSetDuct != null)
                            {
                                foreach (Connector connector in connectorSetDuct)
                                {
                                    if (connector != null)
                                    {
                                        this.AddConnector(connector);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // Family instances reach their connectors through MEPModel; the null checks let an
            // instance without a model or connector manager add nothing.
            var famInstance = element as FamilyInstance;
            if (famInstance != null)
            {
                try
                {
                    if (famInstance.MEPModel != null)
                    {
                        MEPModel mepModel = famInstance.MEPModel;
                        if (mepModel != null && mepModel.ConnectorManager != null &&
                            mepModel.ConnectorManager.Connectors != null &&
                            mepModel.ConnectorManager.Connectors.Size > 0)
                        {
                            ConnectorSet connectorSetFamInstance = mepModel.ConnectorManager.Connectors;
                            foreach (Connector connector in connectorSetFamInstance)
                            {
                                if (connector != null)
                                {
                                    this.AddConnector(connector);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Creates the list lazily, so Connectors is non-null exactly when at least one connector
        /// was added. Order follows the ConnectorSet iteration.
        /// </summary>
        private void AddConnector(Connector connector)
        {
            if (Connectors == null)
            {
                Connectors = new List<Connector>();
            }
            Connectors.Add(connector);
        }

        /// <summary>
        /// Returns the first connector in collection order whose Direction equals the argument.
        /// With two inbound connectors, for example, only the earlier one is ever returned.
        /// </summary>
        public Connector GetConnector(FlowDirectionType direction)
        {
            try
            {
                // If nothing was collected, Connectors is null and the foreach throws; the outer
                // catch turns that into the null result.
                foreach (var connector in Connectors)
                {
                    if (connector != null)
                    {
                        try
                        {
                            // A connector whose Direction read throws is skipped, and the search
                            // moves on to the next one.
                            if (connector.Direction == direction)
                            {
                                return connector;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Builds a new ConnectorInfo on each call, so the element's connectors are re-read every
        /// time and nothing is cached.
        /// </summary>
        public static Connector GetConnector(Element element, FlowDirectionType direction)
        {
            ConnectorInfo connectorInfo = new ConnectorInfo(element);
            return connectorInfo.GetConnector(direction);
        }

        /// <summary>
        /// Searches the connectors listed in AllRefs of the given connector, not the connector
        /// itself, and returns the first with the requested direction. A null connector or an empty
        /// AllRefs returns null without iterating.
        /// </summary>
        public static Connector GetConnectorFromAllRefs(Connector connector, FlowDirectionType direction)
        {
            if (connector != null && connector.AllRefs != null && connector.AllRefs.Size > 0)
            {
                try
                {
                    foreach (Connector connectorReferenced in connector.AllRefs)
                    {
                        try
                        {
                            if (connectorReferenced.Direction == direction)
                            {
                                return connectorReferenced;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            return null;
        }
    }
}
