/*
 * Bundles a read-only catalog of parameters with its process settings as one immutable record.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Models;

public record ProcessParamData(IReadOnlyCollection<ParameterBase> Catalog, ProcessParamSettings Settings);
