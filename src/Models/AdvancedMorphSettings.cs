namespace GALMEZA.Vision.Core.Models
{
    #region Archivos de origen

    /// <summary>
    /// Configuración detallada del preproceso que pasa a un formato monocromático, usando técnicas avanzadas de Bordes y Niveles
    /// </summary>
    public class AdvancedMorphSettings
    {
        #region Propiedades

        /// <summary>
        /// Determina si el algoritmo de obtener bordes se ejecuta
        /// </summary>
        public bool ApplyCanny { get; set; }

        /// <summary>
        /// Determina el área máxima en pixeles cuadrados en la que un blog se considera ruido a limpiar
        /// </summary>
        public int BlobAreaLimit { get; set; }

        /// <summary>
        /// Determina el tamaño del Kernel de procesado (debe ser impar mayor que 1)
        /// </summary>
        public int KernelSize { get; set; }

        /// <summary>
        /// Establece el valor inferior de los niveles de borde, de tal manera que los niveles inferiores se pasen a blanco
        /// </summary>
        public int CannyLowerThreshold { get; set; }

        /// <summary>
        /// Establece el valor superior de los niveles de borde, de tal manera que los valores superiores se pasen a negro
        /// </summary>
        public int CannyUpperThreshold { get; set; }

        /// <summary>
        /// Indica si se deberán encontrar contornos externos o internos
        /// </summary>
        public ContourType ContourType { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Crea los parámetros por defecto.
        /// </summary>
        public AdvancedMorphSettings()
        {
            // Defaults give a usable edge pass with no configuration: Canny on, and blobs up to
            // 100 square pixels removed as noise.
            ApplyCanny = true;
            BlobAreaLimit = 100;
            // 3 is the smallest odd size greater than 1, the rule stated for KernelSize.
            KernelSize = 3;
            // The lower edge threshold stays below the upper one, 50 against 100.
            CannyLowerThreshold = 50;
            CannyUpperThreshold = 100;
            // External contours are the default when no contour type is supplied.
            ContourType = ContourType.External;
        }

        /// <summary>
        /// Crea los parámetros según los valores que se le envíen.
        /// </summary>
        public AdvancedMorphSettings(bool applyCanny, int blobAreaLimit, int kernelSize, int cannyLowerThreshold, int cannyUpperThreshold, ContourType contourType)
        {
            // Values are copied as given; kernel oddness and threshold order are not checked here,
            // so callers must respect them.
            ApplyCanny = applyCanny;
            BlobAreaLimit = blobAreaLimit;
            KernelSize = kernelSize;
            CannyLowerThreshold = cannyLowerThreshold;
            CannyUpperThreshold = cannyUpperThreshold;
            ContourType = contourType;
        }
        #endregion
    }
    #endregion
}
