using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions.Calculate.Heating
{
    /// <summary>
    /// The heat output of radiators after EN 442: a type gives its nominal power at a temperature difference of
    /// 50 K (75/65/20 °C) and its exponent; at the design temperatures (supply, return, room) the output is the
    /// nominal power times FactorTC = (ΔT / 50)^n, ΔT the logarithmic mean difference. The water flow carries that
    /// power at the supply-return difference; the pressure drops of the radiator and its valve follow from their
    /// Kv values. Powers are read in W, temperatures in °C, Kv in m³/h; flow and pressure are given in Revit's
    /// internal units.
    /// </summary>
    public class RadiatorParameters
    {
        public const string FactorTC_ParameterName = "FactorTC";
        public const string Flow_ParameterName = "Flow";
        public const string PressureDropR_ParameterName = "PressureDropR";
        public const string PressureDropV_ParameterName = "PressureDropV";

        public const string Length_ParameterName = "Length";
        public const string NominalPower_ParameterName = "Nominal Power";
        public const string Exponent_ParameterName = "Exponent";
        public const string SupplyTemperature_ParameterName = "Supply Temperature";
        public const string ReturnTemperature_ParameterName = "Return Temperature";
        public const string RoomTemperature_ParameterName = "Room Temperature";
        public const string KvRadiator_ParameterName = "Kv Radiator";
        public const string KvValve_ParameterName = "Kv Valve";

        const double NominalTemperatureDifference = 50;
        // water: density 1000 kg/m³ times heat capacity 4186 J/(kg K)
        const double WaterHeatCapacityPerVolume = 4186000;

        /// <summary>A type chosen by width is at least this part of the window's width.</summary>
        public double MinimalRadiatorWidthPercent;
        public List<DocumentInfo> LinkedDocumentInformationData;
        public InsertedRadiatorDataPersistence InsertedRadiatorDataPersistenceData;

        public double Length;
        public double NominalPower;
        public double Exponent;
        public double SupplyTemperature;
        public double ReturnTemperature;
        public double RoomTemperature;
        public double KvRadiator;
        public double KvValve;

        private Document _document;

        /// <summary>What a radiator under a window is to be: the type, the window, the power its space needs from it and the power it gives.</summary>
        public class InserRadiatorData
        {
            public FamilySymbol FamilySymbol;
            public Element RelatedElement;
            /// <summary>The radiator inserted earlier under the window, when it is still there.</summary>
            public string FoundRadiatorUid;
            /// <summary>The window's share of its space's design heating load, W.</summary>
            public double RequiredPower;
            /// <summary>The type's output at the design temperatures, W.</summary>
            public double RecalculatedPower;
            public double FactorTC;
        }

        public RadiatorParameters(Document document)
        {
            _document = document;
        }

        /// <summary>The values of the radiator's parameters; with lookInType those it lacks are read from its type.</summary>
        public RadiatorParameters(FamilyInstance radiator, bool lookInType)
        {
            _document = radiator.Document;
            Read(name => lookInType ? ParameterUtils.GetParameter_InstanceOrType(radiator, name) : ParameterUtils.GetParameter(radiator, name));
        }

        private RadiatorParameters(FamilySymbol familySymbol)
        {
            _document = familySymbol.Document;
            Read(name => ParameterUtils.GetParameter(familySymbol, name));
        }

        private void Read(Func<string, Parameter> parameter)
        {
            Length = Value(parameter(Length_ParameterName));
            NominalPower = UnitUtils.ConvertFromInternalUnits(Value(parameter(NominalPower_ParameterName)), DisplayUnitType.DUT_WATTS);
            Exponent = Value(parameter(Exponent_ParameterName));
            SupplyTemperature = Value(parameter(SupplyTemperature_ParameterName));
            ReturnTemperature = Value(parameter(ReturnTemperature_ParameterName));
            RoomTemperature = Value(parameter(RoomTemperature_ParameterName));
            KvRadiator = Value(parameter(KvRadiator_ParameterName));
            KvValve = Value(parameter(KvValve_ParameterName));
        }

        private static double Value(Parameter parameter)
        {
            return parameter != null && parameter.StorageType == StorageType.Double ? parameter.AsDouble() : 0;
        }

        /// <summary>Adds the element to the list when it is a window not listed yet.</summary>
        public static void AddWindow(ref List<Element> windowsList, FamilyInstance fi)
        {
            if (windowsList == null)
                windowsList = new List<Element>();
            if (fi != null && fi.Category != null && fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows
                && !windowsList.Any(w => w.Id == fi.Id && w.Document.Equals(fi.Document)))
                windowsList.Add(fi);
        }

        /// <summary>(ΔT / 50)^n with ΔT the logarithmic mean of supply and return over the room; 0 when the temperatures can't heat.</summary>
        public double GetFactorTC()
        {
            double dSupply = SupplyTemperature - RoomTemperature, dReturn = ReturnTemperature - RoomTemperature;
            if (dSupply <= 0 || dReturn <= 0)
                return 0;
            double dt = Math.Abs(dSupply - dReturn) < 1e-9 ? dSupply : (dSupply - dReturn) / Math.Log(dSupply / dReturn);
            return Math.Pow(dt / NominalTemperatureDifference, Exponent);
        }

        /// <summary>The water flow (internal units) that carries the power (W) at the radiator's supply-return difference.</summary>
        public double GetFlow(double power)
        {
            double dt = SupplyTemperature - ReturnTemperature;
            if (dt <= 0)
                return 0;
            return UnitUtils.ConvertToInternalUnits(power / (WaterHeatCapacityPerVolume * dt), DisplayUnitType.DUT_CUBIC_METERS_PER_SECOND);
        }

        /// <summary>The radiator's pressure drop (internal units) at the flow (internal units).</summary>
        public double GetPressureDropR(double flow)
        {
            return GetPressureDrop(flow, KvRadiator);
        }

        /// <summary>The valve's pressure drop (internal units) at the flow (internal units).</summary>
        public double GetPressureDropV(double flow)
        {
            return GetPressureDrop(flow, KvValve);
        }

        // Δp = 1 bar (q / Kv)², q in m³/h
        private static double GetPressureDrop(double flow, double kv)
        {
            if (kv <= 0)
                throw new InvalidOperationException("The Kv value is missing.");
            double q = UnitUtils.ConvertFromInternalUnits(flow, DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR);
            return UnitUtils.ConvertToInternalUnits(100000 * (q / kv) * (q / kv), DisplayUnitType.DUT_PASCALS);
        }

        /// <summary>
        /// A radiator for each window. Without selectTypeByWidth it is the given type; with it a type of the same
        /// family at least MinimalRadiatorWidthPercent of the window's width (the widest when none is): the
        /// shortest, or with selectTypeByPower the least powerful that gives the window's share of its space's
        /// design heating load (the most powerful when none does). The share is the load split over the space's
        /// windows in the list by their widths.
        /// </summary>
        public List<InserRadiatorData> GetData(FamilySymbol familySymbol, List<Element> windowsList, bool selectTypeByWidth, bool selectTypeByPower)
        {
            List<FamilySymbol> symbols = selectTypeByWidth
                ? familySymbol.Family.GetFamilySymbolIds().Select(id => familySymbol.Document.GetElement(id)).OfType<FamilySymbol>().ToList()
                : new List<FamilySymbol> { familySymbol };
            List<RadiatorParameters> types = symbols.Select(s => new RadiatorParameters(s)).ToList();

            Dictionary<Element, SpatialElement> spaces = windowsList.ToDictionary(w => w, w => GetSpatialElement(w as FamilyInstance));
            List<InserRadiatorData> result = new List<InserRadiatorData>();
            foreach (Element window in windowsList)
            {
                DocumentInfo link = LinkedDocumentInformationData == null ? null : DocumentInfo.GetLinkedDocument(LinkedDocumentInformationData, window);
                InserRadiatorData data = new InserRadiatorData { RelatedElement = window };
                data.FoundRadiatorUid = InsertedRadiatorDataPersistenceData?.GetRadiatorUid(window, link);

                double width = GetWindowWidth(window);
                Space space = spaces[window] as Space;
                if (space != null)
                {
                    double widths = spaces.Where(s => s.Value != null && s.Value.Id == space.Id).Sum(s => GetWindowWidth(s.Key));
                    double load = UnitUtils.ConvertFromInternalUnits(space.DesignHeatingLoad, DisplayUnitType.DUT_WATTS);
                    data.RequiredPower = widths > 0 ? load * width / widths : 0;
                }

                int index;
                if (!selectTypeByWidth)
                    index = 0;
                else
                {
                    List<int> wide = Enumerable.Range(0, types.Count).Where(i => types[i].Length >= MinimalRadiatorWidthPercent * width).ToList();
                    if (wide.Count == 0)
                        index = Enumerable.Range(0, types.Count).OrderByDescending(i => types[i].Length).First();
                    else if (selectTypeByPower)
                    {
                        List<int> byPower = wide.OrderBy(i => types[i].NominalPower * types[i].GetFactorTC()).ToList();
                        index = byPower.Where(i => types[i].NominalPower * types[i].GetFactorTC() >= data.RequiredPower).DefaultIfEmpty(byPower.Last()).First();
                    }
                    else
                        index = wide.OrderBy(i => types[i].Length).First();
                }

                data.FamilySymbol = symbols[index];
                data.FactorTC = types[index].GetFactorTC();
                data.RecalculatedPower = types[index].NominalPower * data.FactorTC;
                result.Add(data);
            }
            return result;
        }

        /// <summary>Records the radiator inserted under the window in InsertedRadiatorDataPersistenceData.</summary>
        public void AddInsertedRadiatorData(FamilyInstance radiator, Element window, DocumentInfo linkedDocument)
        {
            if (radiator == null || InsertedRadiatorDataPersistenceData == null)
                return;
            if (linkedDocument == null && LinkedDocumentInformationData != null)
                linkedDocument = DocumentInfo.GetLinkedDocument(LinkedDocumentInformationData, window);
            InsertedRadiatorDataPersistenceData.AddRadiator(radiator, window, linkedDocument);
        }

        /// <summary>The window's width, of the instance or else of its type.</summary>
        public static double GetWindowWidth(Element window)
        {
            return Value(ParameterUtils.GetParameter_InstanceOrType(window, "Width"));
        }

        /// <summary>The space beside the window's wall (on its inner side first), else the room; null when there is neither.</summary>
        public static SpatialElement GetSpatialElement(FamilyInstance window)
        {
            XYZ side;
            return GetSpatialElement(window, out side);
        }

        /// <summary>As GetSpatialElement; side is the direction from the wall into it.</summary>
        public static SpatialElement GetSpatialElement(FamilyInstance window, out XYZ side)
        {
            side = null;
            Wall wall = window?.Host as Wall;
            LocationPoint location = window?.Location as LocationPoint;
            if (wall == null || location == null)
                return null;
            double reach = wall.Width / 2 + 0.5;
            foreach (bool rooms in new[] { false, true })
                foreach (XYZ direction in new[] { -wall.Orientation, wall.Orientation })
                {
                    XYZ point = location.Point + direction * reach;
                    SpatialElement found = rooms ? (SpatialElement)window.Document.GetRoomAtPoint(point) : window.Document.GetSpaceAtPoint(point);
                    if (found != null)
                    {
                        side = direction;
                        return found;
                    }
                }
            return null;
        }
    }
}
