namespace Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloPessoa.Pessoas
{
    /// <summary>CasoUsoCadastrarTipoEventoOcupacao only imports this namespace: it has to exist.</summary>
    public static class MensagensPessoas;
}
