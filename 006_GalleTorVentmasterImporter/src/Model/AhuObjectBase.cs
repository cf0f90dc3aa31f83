using GalleTor.VentmasterImporter.Model.Enums;
using GalleTor.VentmasterImporter.Service.DataService;
using GalleTor.VentmasterImporter.Service.MapperService;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.VentmasterImporter.Model
{
    /// <summary>
    /// Name and placement shared by every object of a Ventmaster file. Position is in internal
    /// units, StringPosition keeps the file's millimetres.
    /// </summary>
    public class AhuObjectBase
    {
        public string Name { get; set; }
        public XYZ Direction { get; set; }
        public XYZ StringPosition { get; set; }
        public XYZ Position { get; set; }
    }

    public class AhuSection : AhuObjectBase
    {
        public Weight Weight { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double Length { get; set; }
        public DisplayUnitType DimensionUnit { get; set; }
    }

    public class AirConnection : AhuObjectBase
    {
        private readonly IAhuMapperService _mapper;

        public AirConnection(IAhuMapperService mapper)
        {
            _mapper = mapper;
        }

        public AirConnectionType SystemType { get; set; }
        public double Diameter { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public DisplayUnitType DimensionUnit { get; set; }
        public AirFlow AirFlow { get; set; }
        public PressureLoss PressureLoss { get; set; }
        public List<double> SoundGeneration { get; set; }
        public ConnectorElement Connector { get; set; }

        /// <summary>
        /// A connection with a diameter is round, else rectangular.
        /// </summary>
        public ConnectorProfileType Shape
        {
            get { return Diameter > 0 ? ConnectorProfileType.Round : ConnectorProfileType.Rectangular; }
        }

        /// <summary>
        /// The family parameters of this connection, named after its system, in the order the
        /// mapper associates them: diameter, width, height, flow and static pressure.
        /// </summary>
        public Dictionary<string, object> GetParameterNamesWithValues()
        {
            return new Dictionary<string, object>
            {
                { SystemType + " Diameter", Diameter },
                { SystemType + " Width", Width },
                { SystemType + " Height", Height },
                { SystemType + " Air Flow", AirFlow.Value },
                { SystemType + " Static Pressure", PressureLoss.Value }
            };
        }

        public string GetDesicription()
        {
            return Name;
        }

        public void MapToFamily(FamilyManager familyManager)
        {
            _mapper.MapAirConnectionInfoToFamily(familyManager, this);
        }
    }

    public class PipeConnection : AhuObjectBase
    {
        private readonly IAhuMapperService _mapper;

        public PipeConnection(IAhuMapperService mapper)
        {
            _mapper = mapper;
        }

        public string PipeName { get; set; }
        public FlowDirection FlowDirection { get; set; }
        public double Diameter { get; set; }
        public DisplayUnitType DimensionUnit { get; set; }
        public PressureLoss PressureLoss { get; set; }
        public Flow Flow { get; set; }
        public ConnectorElement Connector { get; set; }

        /// <summary>
        /// The shared parameters made for this pipe, in the order the mapper associates them:
        /// diameter, flow and pressure drop.
        /// </summary>
        public Dictionary<string, object> GetParameterNamesWithValues()
        {
            return new Dictionary<string, object>
            {
                { PipeName + " Diameter", Diameter },
                { PipeName + " Flow", Flow.Value },
                { PipeName + " Pressure Drop", PressureLoss.Value }
            };
        }

        /// <summary>
        /// Revit's direction of the connector: a drain flows out.
        /// </summary>
        public FlowDirectionType GetFlowDirecton()
        {
            return FlowDirection == FlowDirection.In ? FlowDirectionType.In : FlowDirectionType.Out;
        }

        public void MapToFamily(FamilyManager familyManager)
        {
            _mapper.MapPipeConnectionInfoToFamily(familyManager, this);
        }
    }
}
