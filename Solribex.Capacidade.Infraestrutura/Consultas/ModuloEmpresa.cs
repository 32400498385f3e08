using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias : QueryHandler<ObterSomaReferenciasEmpresa, SomaReferenciasEmpresa>
    {
        public async Task<SomaReferenciasEmpresa> Handle(ObterSomaReferenciasEmpresa request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "fazenda.empresa", "pessoa.empresa").NoSync());
    }
}
