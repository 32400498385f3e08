namespace Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados
{
    /// <summary>A contract's status: the strategic contracts name their closed status <c>Encerrado</c>, the others <c>Fechado</c>.</summary>
    public enum StatusContrato
    {
        Aberto,
        Fechado,
        Encerrado,
    }
}
