namespace BL
{
    /// <summary>
    /// The values PIMSScr puts into the message templates, taken from the window or from the host's
    /// work request.
    /// </summary>
    public class BLMapping
    {
        public string cbClientId_Text;
        public string tbClientName_Text;
        public string cbPatientId_Text;
        public string tbPatientName_Text;
        public string cbPatientBreed_Text;
        public string tbrequisitionNo_Text;
        public string patient_species;
        public string patient_gender;
        public string weight;
        public string DOB;
        public string doctorFirstName;
        public string doctorLastName;

        /// <summary>
        /// Empties every field.
        /// </summary>
        public void Default()
        {
            cbClientId_Text = string.Empty;
            tbClientName_Text = string.Empty;
            cbPatientId_Text = string.Empty;
            tbPatientName_Text = string.Empty;
            cbPatientBreed_Text = string.Empty;
            tbrequisitionNo_Text = string.Empty;
            patient_species = string.Empty;
            patient_gender = string.Empty;
            weight = string.Empty;
            DOB = string.Empty;
            doctorFirstName = string.Empty;
            doctorLastName = string.Empty;
        }
    }
}
