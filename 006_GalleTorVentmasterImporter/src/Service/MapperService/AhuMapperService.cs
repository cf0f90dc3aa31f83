/*
 * Turns deserialized unit data into AirHandlingUnit, AhuSection, AirConnection and PipeConnection
 * models, then writes those models into a Revit family's parameters and connectors. MapToAhu takes
 * the first AHU object and reads each typed property through GetPropertyData, which converts
 * unit-bearing numbers to Revit internal units in place. It then maps every section, air
 * connection and pipe connection in the same object list. The InfoToFamily methods set family
 * parameters by name and link connector parameters to family parameters by position in each
 * model's GetParameterNamesWithValues result.
 */
using GalleTor.VentmasterImporter.Model;
using GalleTor.VentmasterImporter.Model.Enums;
using GalleTor.VentmasterImporter.Service.DataService;
using Autodesk.Revit.DB;
using GalleTor.Revit.UnitUtilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GalleTor.VentmasterImporter.Utilities;
using GalleTor.VentmasterImporter.Service.ParameterService;

namespace GalleTor.VentmasterImporter.Service.MapperService
{
    public class AhuMapperService: IAhuMapperService
    {
        /// <summary>
        /// Single shared instance, created by the static constructor. It is passed into the models
        /// built here, so they can call back into this mapper.
        /// </summary>
        private static AhuMapperService _service;

        private AhuMapperService()
        {
        }
        static AhuMapperService()
        {
            _service = new AhuMapperService();
        }


        public static AhuMapperService Service { get { return _service; } }

        /// <summary>
        /// Fills the placement fields shared by every mapped object. Direction and StringPosition
        /// keep the file's raw numbers, while Position converts each coordinate as millimetres
        /// through MyUnit.CovertToAPI. Positions are therefore treated as millimetres, whatever
        /// unit the property elements declare.
        /// </summary>
        private void MapToBase(AhuObjectBase ahu, AhuObjectData ahuObjectData)
        {
            ahu.Direction = new XYZ(ahuObjectData.DirectionX, ahuObjectData.DirectionY, ahuObjectData.DirectionZ);
            ahu.StringPosition = new XYZ(ahuObjectData.PositionX, ahuObjectData.PositionY, ahuObjectData.PositionZ);

            var positionX = MyUnit.CovertToAPI(ahuObjectData.PositionX, DisplayUnitType.DUT_MILLIMETERS);
            var positionY = MyUnit.CovertToAPI(ahuObjectData.PositionY, DisplayUnitType.DUT_MILLIMETERS);
            var positionZ = MyUnit.CovertToAPI(ahuObjectData.PositionZ, DisplayUnitType.DUT_MILLIMETERS);
            ahu.Position = new XYZ(positionX, positionY, positionZ);

            ahu.Name = ahuObjectData.Name;
        }

        /// <summary>
        /// Returns the first item in Items of type T, or default(T) if there is none. When T has a
        /// Value property and a u property of type DisplayUnitType, it reads u and, if Value is a
        /// double, overwrites Value with the converted number. Because this rewrites the
        /// deserialized object, each property object must pass through here only once. For a
        /// unit-typed T with no matching item, GetValue on the null result throws; string-typed
        /// classes come back as null instead.
        /// </summary>
        private T GetPropertyData<T>(AhuObjectPropertiesData propData) 
        {
            var result = propData.Items.OfType<T>().FirstOrDefault();

            PropertyInfo valueProp = typeof(T).GetProperty("Value");
            PropertyInfo dataUnitProp = typeof(T).GetProperty("u");
            if (valueProp != null && dataUnitProp != null 
                && dataUnitProp.PropertyType.Equals(typeof(DisplayUnitType)))
            {
                DisplayUnitType valueUnit = (DisplayUnitType)dataUnitProp.GetValue(result);
                object value = valueProp.GetValue(result);
                // Only double values are converted; a unit-typed class whose Value has another
                // type is returned as read.
                if(value is double)
                    valueProp.SetValue(result, MyUnit.CovertToAPI((double)value, valueUnit));
            }

            return result;
        }


        /// <summary>
        /// Returns null as soon as any token fails to parse. Double spaces give an empty token, so
        /// "10  20" yields null rather than [10, 20]. Numbers are read with a dot, whatever the culture.
        /// </summary>
        private List<double> MapStringToNumList(string text, char seperator)
        {
            List<double> numArr = new List<double>();
            // An empty text splits into a single empty token, so it also yields null.
            var strs = text.Split(seperator);
            foreach (var str in strs)
            {
                double num = 0.0;
                if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
                    numArr.Add(num);
                else
                    return null;
            }
            return numArr;
        }

        /// <summary>
        /// Builds the unit model from the first AHU object and then appends its parts. Every
        /// property read through .Value throws if its element is missing; only Price tolerates bad
        /// text.
        /// </summary>
        public AirHandlingUnit MapToAhu(AhuData ahuData)
        {

            // First throws InvalidOperationException when no object has type AHU.
            var ahuObjData = ahuData.ObjectType.First(o => o.ObjectType == ObjectType.AHU);
            var ahuPropData = ahuObjData.AHUPropData;

            // Height is read once and reused: its converted Value becomes Height, and its unit
            // becomes DimensionUnit for the whole unit. DimensionUnit therefore names the file's
            // unit, even though the dimensions are already converted.
            var height = GetPropertyData<Height>(ahuPropData);

            var result = new AirHandlingUnit(Service, VentmasterFileDataService.Service, AhuParameterCreationService.Service)
            {
                ProductType = GetPropertyData<AhuType>(ahuPropData).Value,
                ProductName = GetPropertyData<Name>(ahuPropData).Value,

                EnergyClass = GetPropertyData<EnergyClass>(ahuPropData),
                Weight = GetPropertyData<Weight>(ahuPropData).Value,
                Sfp = GetPropertyData<AhuSfp>(ahuPropData),

                DimensionUnit = height.u,

                EcoDesign2016 = bool.Parse(GetPropertyData<Ecodesign2016>(ahuPropData).Value),
                EcoDesign2018 = bool.Parse(GetPropertyData<Ecodesign2018>(ahuPropData).Value),

                SumCurrent = GetPropertyData<SumCurrent>(ahuPropData),
                ExhaustAirFlow = GetPropertyData<ExhaustAirFlow>(ahuPropData),
                ExhaustPressure = GetPropertyData<ExhaustPressure>(ahuPropData),

                OfferNumber = GetPropertyData<OfferNumber>(ahuPropData),

                SoundGeneration = MapStringToNumList(GetPropertyData<SoundGenerationDB>(ahuPropData).Value, ' '),
                SumPower = GetPropertyData<SumPower>(ahuPropData),
                SupplyAirFlow = GetPropertyData<SupplyAirFlow>(ahuPropData),
                SupplyPressure = GetPropertyData<SupplyPressure>(ahuPropData)
            };

            double price = 0;
            // The return value is ignored, so Price text that does not parse as an invariant
            // number leaves Price at 0 instead of throwing.
            double.TryParse(GetPropertyData<Price>(ahuPropData).Value, NumberStyles.Float, CultureInfo.InvariantCulture, out price);
            result.Price = price;

            result.Height = height.Value;

            result.Length = GetPropertyData<Length>(ahuPropData).Value;
            result.Width = GetPropertyData<Width>(ahuPropData).Value;

            result.DxfFullName = ahuData.DxfName;

            result.SupportFrameHeight = GetPropertyData<SupportFrameHeight>(ahuPropData).Value;

            // Placement and Name come from the AHU object's own data, not from its property list.
            MapToBase(result, ahuObjData);

            // Walks every object, including the AHU one; the switch ignores all types except the
            // three listed, so the AHU and any other types add nothing.
            foreach (var ahuObj in ahuData.ObjectType)
            {
                switch (ahuObj.ObjectType)
                {
                    case ObjectType.AhuSection:
                        result.Sections.Add(MapToAhuSection(ahuObj));
                        break;
                    case ObjectType.AirConnection:
                        result.AirConnections.Add(MapToAirConnection(ahuObj));
                        break;
                    case ObjectType.PipeConnection:
                        result.PipeConnections.Add(MapToPipeConnection(ahuObj));
                        break;
                }
            }
            return result;
        }


        /// <summary>
        /// Unlike MapToAhu, Weight here stays the whole property object, with converted number and
        /// unit, rather than just the number.
        /// </summary>
        public AhuSection MapToAhuSection(AhuObjectData ahuObjectData)
        {
            var ahuPropData = ahuObjectData.AHUPropData;
            var height = GetPropertyData<Height>(ahuPropData);

            var result = new AhuSection
            {
                Weight = GetPropertyData<Weight>(ahuPropData),
                Height = height.Value,
                Width = GetPropertyData<Width>(ahuPropData).Value,
                Length = GetPropertyData<Length>(ahuPropData).Value,

                DimensionUnit = height.u
            };

            MapToBase(result, ahuObjectData);
            return result;
        }

        public AirConnection MapToAirConnection(AhuObjectData ahuObjectData)
        {
            var ahuPropData = ahuObjectData.AHUPropData;

            // Unmatched text leaves default(AirConnectionType); MapAirConnectionInfoToFamily skips
            // connections whose type is unknown.
            Enum.TryParse(GetPropertyData<SystemType>(ahuPropData).Value, out AirConnectionType systemType);

            // The Height unit serves as DimensionUnit for Diameter and Width as well.
            var height = GetPropertyData<Height>(ahuPropData);
            var result = new AirConnection(Service)
            {
                SystemType = systemType,
                Diameter = GetPropertyData<Diameter>(ahuPropData).Value, 
                Height = height.Value,
                Width = GetPropertyData<Width>(ahuPropData).Value,
                DimensionUnit = height.u,

                AirFlow = GetPropertyData<AirFlow>(ahuPropData),
                PressureLoss = GetPropertyData<PressureLoss>(ahuPropData),
                SoundGeneration = MapStringToNumList(GetPropertyData<SoundGenerationDB>(ahuPropData).Value, ' ')
            };
            MapToBase(result, ahuObjectData);
            return result;
        }

        public PipeConnection MapToPipeConnection(AhuObjectData ahuObjectData)
        {
            var ahuPropData = ahuObjectData.AHUPropData;
            // A pipe has no height, so Diameter supplies both the size and the DimensionUnit.
            var diameter = GetPropertyData<Diameter>(ahuPropData);
            var result = new PipeConnection(Service)
            {
                PipeName = GetPropertyData<Name>(ahuPropData).Value,
                FlowDirection = GetPropertyData<Direction>(ahuPropData).Value, 
                Diameter = diameter.Value,
                DimensionUnit = diameter.u,

                PressureLoss = GetPropertyData<PressureLoss>(ahuPropData),
                Flow = GetPropertyData<Flow>(ahuPropData)
            };
            MapToBase(result, ahuObjectData);
            return result;
        }

        /// <summary>
        /// Writes the unit's values to family parameters by name. Width, Height, Length and the
        /// flow, pressure, power and current values are the numbers already converted by
        /// GetPropertyData. Every property object dereferenced with .Value must be non-null here.
        /// </summary>
        public void MapAhuInfoToFamily(FamilyManager familyManager, AirHandlingUnit ahu)
        {
            ParameterUtils.SetParameterValue(familyManager,
                "Product Type", ahu.ProductType);

            ParameterUtils.SetParameterValue(familyManager,
                "Product Name", ahu.ProductName);

            ParameterUtils.SetParameterValue(familyManager,
                "VentMaster File Path", ahu.VentmasterFilePath);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Width", ahu.Width);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Height", ahu.Height);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Length", ahu.Length);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Supply Air Flow", ahu.SupplyAirFlow.Value);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Exhaust Air Flow", ahu.ExhaustAirFlow.Value);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Supply Static Pressure", ahu.SupplyPressure.Value);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Exhaust Static Pressure", ahu.ExhaustPressure.Value);

            ParameterUtils.SetParameterValue(familyManager,
                "Total Power", ahu.SumPower.Value);

            ParameterUtils.SetParameterValue(familyManager,
                "Total Current", ahu.SumCurrent.Value);

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Sound Generation dB", ahu.SoundGenerationString);

            ParameterUtils.SetParameterValue(familyManager,
                "Cost", ahu.Price);

            ParameterUtils.SetParameterValue(familyManager,
                "Offer Number", ahu.OfferNumber.Value);

            // Convert.ToInt32 turns the flags into 1 for true and 0 for false.
            ParameterUtils.SetParameterValue(familyManager,
                "Ecodesign 2016", Convert.ToInt32(ahu.EcoDesign2016));

            ParameterUtils.SetParameterValue(familyManager,
                "Ecodesign 2018", Convert.ToInt32(ahu.EcoDesign2018));

            ParameterUtils.SetParameterValue(familyManager,
                "AHU Specific Fan Power", ahu.Sfp.Value);

            ParameterUtils.SetParameterValue(familyManager,
                "Product Weight", ahu.Weight);

            ParameterUtils.SetParameterValue(familyManager,
                "Energy Class", ahu.EnergyClass.Value);
        }

        /// <summary>
        /// Returns before touching the family when the system type is unknown. The ElementAt calls
        /// expect the parameter names at fixed positions: 0 diameter, 1 width, 2 height, 3 flow, 4
        /// static pressure. Fewer than five names makes ElementAt throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void MapAirConnectionInfoToFamily(FamilyManager familyManager, AirConnection airConnection)
        {
            if (airConnection.SystemType == AirConnectionType.unknown)
                return;

            var paramaters = airConnection.GetParameterNamesWithValues();
            ParameterUtils.SetParameterValue(
                    airConnection.Connector,
                    BuiltInParameter.RBS_ELEM_DESCRIPTION_PARAM,
                    airConnection.GetDesicription());

            // Values go onto the family parameters before those parameters are associated with
            // connector parameters below.
            foreach (var param in paramaters)
                ParameterUtils.SetParameterValue(familyManager, param.Key, param.Value);

            // Only rectangular and round connectors get their size parameters associated; other
            // shapes keep their own sizes.
            switch (airConnection.Connector.Shape)
            {
                case ConnectorProfileType.Rectangular:
                    ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(1), airConnection.Connector,
                        BuiltInParameter.RBS_CONNECTOR_WIDTH_PARAM);

                    ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(2), airConnection.Connector,
                        BuiltInParameter.RBS_CONNECTOR_HEIGHT_PARAM);
                    break;
                case ConnectorProfileType.Round:
                    ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(0), airConnection.Connector,
                        BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM);
                    break;
            }

            ParameterUtils.SetParameterValue(airConnection.Connector,
                BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, 4);

            ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(3), airConnection.Connector,
                        BuiltInParameter.RBS_DUCT_FLOW_PARAM);

            ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(4), airConnection.Connector,
                   BuiltInParameter.RBS_DUCT_STATIC_PRESSURE_PARAM);
        }


        /// <summary>
        /// Writes the description, system type and flow direction straight onto the connector, and
        /// sets family parameters from the model. It then associates three of them with connector
        /// parameters by position (0 diameter, 1 flow, 2 calculated size), so
        /// GetParameterNamesWithValues must return at least three names in that order.
        /// </summary>
        public void MapPipeConnectionInfoToFamily(FamilyManager familyManager, PipeConnection pipeConnection)
        {
            var paramaters = pipeConnection.GetParameterNamesWithValues();
            ParameterUtils.SetParameterValue(
                    pipeConnection.Connector,
                    BuiltInParameter.RBS_ELEM_DESCRIPTION_PARAM,
                    pipeConnection.PipeName);

            ParameterUtils.SetParameterValue(pipeConnection.Connector,
                          BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, 4);
            ParameterUtils.SetParameterValue(pipeConnection.Connector,
                          BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, (int)pipeConnection.GetFlowDirecton());

            foreach (var param in paramaters)
                ParameterUtils.SetParameterValue(familyManager, param.Key, param.Value);

            // For drains, the flow direction written above from GetFlowDirecton is overwritten
            // with 0, and the computed flow direction is set to In. The later writes are the ones
            // that remain on the connector.
            if (pipeConnection.FlowDirection == FlowDirection.Drain)
            {
                ParameterUtils.SetParameterValue(pipeConnection.Connector,
                    BuiltInParameter.RBS_CONDUIT_COMPUTED_FLOW_DIRECTION_PARAM, (int)FlowDirection.In);
                ParameterUtils.SetParameterValue(pipeConnection.Connector,
                          BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, 0);
            }

            ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(0), pipeConnection.Connector,
                         BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM);

            ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(1), pipeConnection.Connector,
                         BuiltInParameter.RBS_PIPE_FLOW_PARAM);

            ParameterUtils.AssociateFamilyParameter(familyManager, paramaters.Keys.ElementAt(2), pipeConnection.Connector,
                         BuiltInParameter.RBS_PIPE_CALCULATED_SIZE);

        }
    }
}
