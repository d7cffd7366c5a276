/*
 * Holds one flag telling whether the process uses two search zones.
 */
namespace GALMEZA.Vision.Core.Models;

public record ProcessParamSettings(bool IsDualSearchZoneProcess);
