/*
 * Removes a vehicle, but only when it exists and nothing still refers to it. The reference count
 * comes from a query sent over the bus, not from the vehicle repository. The removal runs inside a
 * begun and committed unit of work. Results come back as events: not found, refused because of
 * references, or removed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoDescadastrarVeiculo : CommandHandler<DescadastrarVeiculo>
    {
        private readonly Bus bus;
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarVeiculo(Bus bus, RepositorioVeiculo repositorioVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarVeiculo request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeVeiculo(request.Identidade);

            var veiculo = await repositorioVeiculo.Restaurar(identidade, cancellationToken).NoSync();

            if (veiculo == null)
                return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));

            var referenciasVeiculo = await CalcularReferenciasVeiculo(identidade, cancellationToken).NoSync();

            // Any positive total blocks removal. A total of 3 returns the refusal with the
            // vehicle's identity value; only a total of 0 or less proceeds.
            if (referenciasVeiculo.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarVeiculoComSubordinados(identidade.Valor));

            // Nothing is committed if an exception occurs before Commit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioVeiculo.Remover(veiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new VeiculoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Sends ObterSomaReferenciasVeiculo with the raw identity value and awaits the
        /// SomaReferenciasVeiculo reply; the caller reads only its Total.
        /// </summary>
        private Task<SomaReferenciasVeiculo> CalcularReferenciasVeiculo(IdentidadeVeiculo identidade, CancellationToken cancellationToken)
            => bus.Send(new ObterSomaReferenciasVeiculo(identidade.Valor), cancellationToken);
    }
}
